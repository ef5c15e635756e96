/*
 * Frame-driven timer that adds Time.deltaTime into leftTime and exposes progress as timeRate,
 * which is leftTime divided by limitTime. Update advances it and reports time-up according to
 * type. Reset, SetFullTime, SetLeftTime and SetTimeRate set the position directly.
 */
using UnityEngine;

namespace submit
{
	//////////////////////////////////////
	// ゲーム用タイマー
	[System.Serializable]
	public class GameTimer {

		// タイマーの型
		public enum TYPE{
			NORMAL,			// 通常のタイマー
			ONE_SHOT,		// 一度だけtrueを返すタイマー. Resetが呼ばれるまで、再びtrueを返さない.
			LOOP,			// リミット値まで時間が来たら、0に戻る.
			LOOP_SMOOTH,	// リミット値まで時間が来たら、秒数をなめらかに0から再開する.
			LOOP_PINGPONG,
		}
	
		// 制限時間.
		public float	limitTime;
		/// <summary>
		/// Holds the time accumulated since Reset, counting up from 0; elapsedTime subtracts it
		/// from limitTime.
		/// </summary>
		public float	leftTime;
		public TYPE		type = TYPE.NORMAL;
	
		private bool	mIsEndOneShot;	// Resetが呼ばれるまで、trueのまま.
		private bool	mIsPingPongUp = true;
		private bool	mIsTimeUp;

		public float timeRate	{get;private set;}
		public float timeInverseRate {
			get{
				return 1-timeRate;
			}
		}
		public float elapsedTime {
			get{
				return limitTime - leftTime;
			}
		}
	
		public GameTimer()
		{
		}
	
		public GameTimer( float _limitTime )
		{
			limitTime = _limitTime;
		}
	
		public GameTimer( float _limitTime, TYPE _type )
		{
			limitTime	= _limitTime;
			type		= _type;
		}
	
		public bool Update()
		{
			return Update( 1.0f );
		}
	
		public bool Update( float scale )
		{
			//////リミットが0の場合は時間を進めない.///////////////
			if( limitTime == 0 ) {
				if(type == TYPE.ONE_SHOT) {
					if(!mIsEndOneShot) {
						// ONE_SHOTは、1回だけtrueを返す.
						mIsEndOneShot = true;
						return true;
					}
					return false;
				}

				timeRate = 1.0f;
				return true;
			}
			/////////////////////////////////////////////////////


			// 時間更新.
			// ぴんぽんで逆向き（引いていく方向）の場合は、減算する.
			if( !mIsPingPongUp && type == TYPE.LOOP_PINGPONG ) {
				leftTime -= Time.deltaTime*scale;
			} else {
				leftTime += Time.deltaTime*scale;
			}

			// タイマーの型に従って、処理を行う.
			switch(type) {
				case TYPE.NORMAL:
				// Clamped, so with limit 0.5 and frames of 0.2, leftTime goes 0.2, 0.4, 0.5 and
				// the rate stops at 1.
				leftTime = Mathf.Min( leftTime, limitTime );
				timeRate	= leftTime/limitTime;
				mIsTimeUp	= ( timeRate >= 1.0f );
				break;
			case TYPE.ONE_SHOT:
				leftTime = Mathf.Min( leftTime, limitTime );
				timeRate	= leftTime/limitTime;
				mIsTimeUp	= ( timeRate >= 1.0f );
				// True only on the first update that reaches the limit; later calls return false
				// until Reset clears the flag.
				if (mIsTimeUp && mIsEndOneShot == false) {
					mIsEndOneShot = true;
					mIsTimeUp	= true;
				} else {
					mIsTimeUp	= false;
				}
				break;
			case TYPE.LOOP:
				leftTime = Mathf.Min( leftTime, limitTime );
				timeRate	= leftTime/limitTime;
				mIsTimeUp	= ( timeRate >= 1.0f );
				if( mIsTimeUp ) {
					leftTime = 0;
				}
				break;
			case TYPE.LOOP_SMOOTH:
				mIsTimeUp = ( leftTime >= limitTime );
				if( mIsTimeUp ) {
					// Keeps the overshoot: 0.6 against a 0.5 limit becomes 0.1, giving rate 0.2.
					leftTime -= limitTime;
				}
				timeRate	= leftTime/limitTime;
				break;
			}
	
			return mIsTimeUp;
		}
	
		/// <summary>
		/// 時間を0に戻す
		/// </summary>
		public void Reset()
		{
			leftTime	= 0;
			timeRate	= 0;
			mIsEndOneShot = false;
		}
	
		/// <summary>
		/// 時間を最大に戻す.
		/// </summary>
		public void SetFullTime()
		{
			leftTime	= limitTime;
			timeRate	= 1.0f;
		}
	
		/// <summary>
		/// 残り時間を指定.
		/// </summary>
		public void SetLeftTime( float time )
		{
			leftTime	= time;
			timeRate	= leftTime/limitTime;
		}
	
		/// <summary>
		/// 経過時間から、割合を入れる.
		/// </summary>
		public void SetTimeRate( float rate )
		{
			timeRate	= rate;
			leftTime	= limitTime*rate;
		}
	
		/// <summary>
		/// タイムが最大になっているか.
		/// </summary>
		public bool IsTimeUp()
		{
			// Recomputed from timeRate, so it stays true past the limit even for ONE_SHOT, whose
			// Update returns true only once.
			mIsTimeUp	= ( timeRate >= 1.0f );
			return mIsTimeUp;
		}
	}
}
