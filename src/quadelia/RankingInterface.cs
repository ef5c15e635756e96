/*
 * A single ranking-screen button: while the static flag from setIsButtonActive is set, a click or
 * the inherited touch flag closes the ranking screen and plays the confirm sound; a rejected press
 * only clears the touch flag.
 */
using UnityEngine;

namespace quadelia
{
	/// <summary>
	/// ランキング画面単体でのボタン
	/// </summary>
	public class RankingInterface : BaseInterface
	{

		// 状態操作
		static bool mIsButtonActive;

		void Update ()
		{
			if(mIsTouch)
			{
				OnMouseDown();
			}
		}

		void OnMouseDown()
		{
			if(!mIsButtonActive)
			{
				mIsTouch = false;
				return;
			}

			RankingScreen.CloseScreen(false);
			Sound.SE.playSE("ui_touch_enter_w_l_01");
			mIsTouch = false;
		}
		#region state

		/// <summary>
		/// 外部から、アクティブにできる
		/// </summary>
		public static void setIsButtonActive(bool flag)
		{
			mIsButtonActive = flag;
		}
		#endregion
	}

}
