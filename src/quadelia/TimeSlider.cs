/*
 * A vertical drag control for game speed: OnMouseDrag clamps the pointer y from the GUI camera
 * between MinPosY and MaxPosY and maps it linearly onto GameTimer's time scale from -1 to 1. It
 * also runs a looping drag sound for each direction and speed-up or speed-down cues, using
 * distances and timers in which negative infinity means idle. Update sets the box collider width
 * for MainGame or other states and ages the timers, stopping a loop after SoundFinishTime without
 * movement. reset centres the slider and clears all sound state.
 */
using UnityEngine;

namespace quadelia
{
	public class TimeSlider : MonoBehaviour
	{
		public float MaxPosY = 4f;
		public float MinPosY = -4f;
		public float XRangeInMainGame = 6.46f;
		public float XRangeInNonGame = 2.51f;
		public float SoundEpsilonLength;
		public float SoundFinishTime;
		public float FallSELength;
		public float FallTime;
		/// <summary>
		/// Records which collider width is applied, so the size is written only when the game state
		/// crosses MainGame.
		/// </summary>
		bool mIsInGameBoxColliderSize = true;

		Camera mGUICamera;
		float mMoveLengthUpward;
		float mMoveLengthDownward;
		float mDoNotMoveTimeUpward;
		float mDoNotMoveTimeDownward;
		float mFallLength;
		float mFallTime;
		float mRaiseLength;
		float mRaiseTime;
		// Use this for initialization
		void Start ()
		{
			mGUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();
			reset();
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update ()
		{

			if(GameManager.getGameState() == GameManager.State.MainGame && !mIsInGameBoxColliderSize)
			{
				GetComponent<BoxCollider2D>().size = new Vector2(XRangeInMainGame, GetComponent<BoxCollider2D>().size.y);
				mIsInGameBoxColliderSize = true;
			}

			if(GameManager.getGameState() != GameManager.State.MainGame && mIsInGameBoxColliderSize)
			{
				GetComponent<BoxCollider2D>().size = new Vector2(XRangeInNonGame, GetComponent<BoxCollider2D>().size.y);
				mIsInGameBoxColliderSize = false;
			}


			// 自動停止音管理
			if((mDoNotMoveTimeUpward += Time.deltaTime) > SoundFinishTime)
			{
				// Negative infinity plus deltaTime stays negative infinity, so an idle timer does
				// not fire again until a drag sets it to 0.
				Sound.SE.stopSE("ui_touch_hold_w_a_01_lp");
				mDoNotMoveTimeUpward = float.NegativeInfinity;
				mMoveLengthUpward = 0f;
			}
			if((mDoNotMoveTimeDownward += Time.deltaTime) > SoundFinishTime)
			{
				Sound.SE.stopSE("ui_touch_hold_w_b_01_lp");
				mDoNotMoveTimeDownward = float.NegativeInfinity;
				mMoveLengthDownward = 0f;
			}
			// 上下限音管理

			mFallTime += Time.deltaTime;
			// A fall window opens at the first downward move below the middle; after FallTime
			// seconds its distance is dropped, so the cue needs FallSELength of travel within one
			// window.
			if(mFallTime > FallTime)
			{
				mFallTime = float.NegativeInfinity;
				mFallLength = 0f;
			}

			// The raise window uses the same FallTime limit.
			mRaiseTime += Time.deltaTime;
			if(mRaiseTime > FallTime)
			{
				mRaiseTime = float.NegativeInfinity;
				mRaiseLength = 0f;
			}
		}

		/// <summary>
		/// If Mouse Drag
		/// </summary>
		public void OnMouseDrag()
		{
			// Drags are ignored while the on-screen keyboard is visible.
			if(TouchScreenKeyboard.visible)
			{
				return;
			}
			Vector3 pos = mGUICamera.ScreenToWorldPoint(Input.mousePosition);
			float posY = Mathf.Clamp(pos.y, MinPosY, MaxPosY);
			float nowPosY = transform.position.y;
			transform.position = new Vector3(transform.position.x, posY, transform.position.z);
			// With Min -4 and Max 4: y=4 gives 1, y=0 gives 0, y=2 gives 0.5, y=-4 gives -1.
			GameTimer.setTimeScale((posY-MinPosY)/(MaxPosY-MinPosY)*2f-1f);

			// 移動速さに依存してSEを鳴らす
			if(posY > nowPosY)
			{
				// A loop starts only after SoundEpsilonLength of travel and only if that direction
				// is idle; starting it stops the other direction's loop and clears its state.
				// Every further move resets the idle timer to 0.
				mMoveLengthUpward += posY-nowPosY;
				if(mMoveLengthUpward > SoundEpsilonLength)
				{
					if(mDoNotMoveTimeUpward == float.NegativeInfinity)
					{
						mMoveLengthDownward = 0f;
						mDoNotMoveTimeDownward = float.NegativeInfinity;
						Sound.SE.stopSE("ui_touch_hold_w_b_01_lp");
						Sound.SE.playSingleSE("ui_touch_hold_w_a_01_lp");
					}
					mDoNotMoveTimeUpward = 0f;
				}

				// Only movement in the upper half counts toward the speed-up cue.
				if(posY > (MaxPosY+MinPosY)*0.5f)
				{
					mRaiseLength += posY-nowPosY;
					if(mRaiseTime == float.NegativeInfinity)
					{
						mRaiseTime = 0f;
					}
					if(mRaiseLength > FallSELength)
					{
						Sound.SE.playSingleSE("me_speedUp");
					}
				}
			}
			else if(posY < nowPosY)
			{
				mMoveLengthDownward += nowPosY-posY;
				if(mMoveLengthDownward > SoundEpsilonLength)
				{
					if(mDoNotMoveTimeDownward == float.NegativeInfinity)
					{
						mMoveLengthUpward = 0f;
						mDoNotMoveTimeUpward = float.NegativeInfinity;
						Sound.SE.stopSE("ui_touch_hold_w_a_01_lp");
						Sound.SE.playSingleSE("ui_touch_hold_w_b_01_lp");
					}
					mDoNotMoveTimeDownward = 0f;
				}
				if(posY < (MaxPosY+MinPosY)*0.5f)
				{
					mFallLength += nowPosY-posY;
					if(mFallTime == float.NegativeInfinity)
					{
						mFallTime = 0f;
					}
					if(mFallLength > FallSELength)
					{
						Sound.SE.playSingleSE("me_speedDown");
					}
				}
			}
		}

		/// <summary>
		/// TimeSliderをデフォルトポジションに戻す
		/// </summary>
		public void reset()
		{
			// The midpoint maps to time scale 0.
			float defaultPosY = (MinPosY + MaxPosY)*0.5f;
			transform.position = new Vector3(transform.position.x, defaultPosY, transform.position.z);
			GameTimer.setTimeScale((defaultPosY-MinPosY)/(MaxPosY-MinPosY)*2f-1f);

			// SE管理変数リセット
			mMoveLengthUpward = mMoveLengthDownward = 0f;
			mRaiseLength = 0f;
			mRaiseTime = float.NegativeInfinity;
			mDoNotMoveTimeUpward = mDoNotMoveTimeDownward = float.NegativeInfinity;
			mFallLength = 0f;
			mFallTime = float.NegativeInfinity;

			// 音が鳴っていたら止める
			if(Sound.SE.IsContainSE("ui_touch_hold_w_a_01_lp"))
			{
				// Loops are stopped only when Sound.SE reports them as playing.
				Sound.SE.stopSE("ui_touch_hold_w_a_01_lp");
			}
			if(Sound.SE.IsContainSE("ui_touch_hold_w_b_01_lp"))
			{
				Sound.SE.stopSE("ui_touch_hold_w_b_01_lp");
			}
		}

	}

}
