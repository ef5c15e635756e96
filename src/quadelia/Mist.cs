/*
 * Changes the colour of every mist object as the level rises, using static bitmasks as broadcast
 * flags. Each instance takes one bit in creation order. The static LevelUp and reset calls set all
 * bits, and each instance acts on its own bit in Update and then clears it. On a level-up the
 * colour fades from the previous level colour to the new one over ChangeTime seconds.
 */
using UnityEngine;

namespace quadelia
{
/// <summary>
/// 霧管理
/// レベルに応じて色が変わる
/// </summary>
	public class Mist : MonoBehaviour
	{
		[SerializeField]
		private float ChangeTime = 0.5f;

		public Color[] LevelColor;

		private int mLevel = 0;
		private float mTimer = 0.0f;

		//このオブジェクトのID
		private uint mID;
		//リセットされたかどうかのフラグとなる数値（自分のIDのビットが１か０かで判定）
		private static uint mIsReset;
		/// <summary>
		/// Pending level-up bits, one per instance, handled in the same way as mIsReset.
		/// </summary>
		private static uint mIsLevelUp = 0;

		private static int mIDCount = 0;
	
		// Use this for initialization
		void Start()
		{
			//このオブジェクトのIDは1、2、4、8・・・２のべき乗（つまり1-bitか2-bitか4-bitかどれか一つが立つ）
			mID = (uint)(1 << mIDCount);
			// Start also calls the static reset, so every Mist instance, not just this one,
			// returns to the first colour on its next Update.
			mIDCount++;
			mLevel = 0;
			// Negative infinity marks "no fade running", so the mTimer > 0 check in Update stays
			// false.
			mTimer = Mathf.NegativeInfinity;
			reset ();
		}
	
		// Update is called once per frame
		void Update()
		{
			//このオブジェクトのIDと、マネージャクラスのflagのビットの論理積が !0 （true）ならリセットが実行される
			if((mIsReset & mID) != 0)
			{
				mLevel = 0;
				this.renderer.material.color = LevelColor[0];
				mTimer = Mathf.NegativeInfinity;
				
				//リセットを実行した自分のIDのビットのみ０にする
				mIsReset &= ~mID;
			}

			if((mIsLevelUp & mID) != 0)
			{
				// At the last colour the level stays where it is, but the fade still runs.
				mLevel = mLevel + 1 < LevelColor.Length ? mLevel + 1 : mLevel;
				mTimer = ChangeTime;
				
				//実行した自分のIDのビットのみ０にする
				mIsLevelUp &= ~mID;
			}
		
			if (mTimer > 0)
			{
				mTimer -= Time.deltaTime;

				if (mTimer <= 0)
				{
					this.renderer.material.color = LevelColor[mLevel];
					mTimer = Mathf.NegativeInfinity;
				}
				else
				{
					float rate = mTimer / ChangeTime;
					// The rate falls from 1 to 0 as the timer runs down, so the colour moves from
					// the previous level's colour to the current one; at half of ChangeTime it is
					// an even mix.
					Color c = rate * LevelColor[mLevel - 1] + (1.0f - rate) * LevelColor[mLevel];
					this.renderer.material.color = c;
				}
			}
		}

		public static void LevelUp()
		{
			//このマネージャで管理されているゲームオブジェクト全てをレベルアップさせるために、全ビットが立った数値を入れる
			mIsLevelUp = 0xffffffff;
		}

		public static void reset()
		{
			// Clearing the level-up bits here drops any level-up that is still pending, so a reset
			// is not followed by a fade.
			mIsLevelUp = 0;
			//このマネージャで管理されているゲームオブジェクト全てをリセットにするために、全ビットが立った数値を入れる
			mIsReset = 0xffffffff;
		}
	}

}
