/*
 * Result-screen buttons, each set by mState to restart or go to the title. A press is ignored
 * while the buttons are inactive or a popup window is showing; otherwise it fades out, resets the
 * ripple animation, closes the result screen and stores mState in the static mJumpState.
 * jumpToNextState later reads that value to fade back in and either restart the main game or reset
 * and open the title.
 */
using UnityEngine;

namespace quadelia
{
	/// <summary>
	/// リザルト画面でのボタン
	/// </summary>
	public class ResultInterface : BaseInterface
	{
		public JumpState mState = JumpState.ReStart;
		public enum JumpState
		{
			ReStart,
			Title,
		}

		// 状態操作
		static bool mIsButtonActive;
		static JumpState mJumpState = JumpState.ReStart;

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
			
			// Returns without clearing mIsTouch, so Update retries every frame and the press takes
			// effect once the popup has closed.
			if(submit.PopupWindow.Instance.IsPopupWindow())
			{
				return;
			}

			// mStateによって、どこにとぶかを指定
			submit.PopupWindow.Instance.StopPopupWindow();
			switch(mState)
			{
			case JumpState.ReStart:
				FadeMask.setFade(FadeMask.State.FadeOut, 1f);
				GameObject.Find("TimeSliderRipple").GetComponent<TimeSliderRipple>().reset();
				break;
			case JumpState.Title:
				FadeMask.setFade(FadeMask.State.FadeOut, 1f);
				Sound.BGM.fadeOutPrepare(Sound.BGMList.STAGE, Sound.BGM.getVolume(Sound.BGMList.STAGE), 0f,
					Sound.BGM.getFadeOutTime(Sound.BGMList.STAGE));
				GameObject.Find("GameManager").GetComponent<GameManager>().playTitleBGM();
				GameObject.Find("TimeSliderRipple").GetComponent<TimeSliderRipple>().reset();
				break;
			}
			Sound.SE.playSE("ui_touch_enter_w_l_01");
			ResultScreen.CloseScreen(false);
			// Static, so the static jumpToNextState knows which button was pressed last.
			mJumpState = mState;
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

		public static void jumpToNextState(bool immediately)
		{
			switch(mJumpState)
			{
			case JumpState.ReStart:
				FadeMask.setFade(FadeMask.State.FadeIn, 1f);
				GameManager.switchGameState(GameManager.State.MainGame);
				break;
			case JumpState.Title:
				FadeMask.setFade(FadeMask.State.FadeIn, 1f);
				GameManager.resetGame();
				TitleScreen.OpenTitleScreen(immediately);
				break;
			}
		}
		#endregion
	}

}
