/*
 * Title-screen buttons, with mState selecting game start, ranking or options. While active,
 * GameStart fades out the title BGM, starts the ripple animation and the game BGM, and switches to
 * MainGame at once; Ranking and Option only close the title immediately. The choice goes into the
 * static mJumpState so that jumpToNextState can open the ranking or option screen once the title
 * has closed.
 */
using UnityEngine;

namespace quadelia
{
	/// <summary>
	/// タイトル画面でのボタン
	/// </summary>
	public class TitleInterface : BaseInterface
	{
		public JumpState mState = JumpState.GameStart;
		public enum JumpState
		{
			GameStart,
			Ranking,
			Option,
		}

		// 状態操作
		static bool mIsButtonActive;
		static JumpState mJumpState = JumpState.GameStart;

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
			// Only GameStart closes the title screen non-immediately; ranking and option close it
			// at once.
			bool immediately = false;
			switch(mState)
			{
			case JumpState.GameStart:
				Sound.BGM.fadeOutPrepare("m00_title_rain_intro_loop_sus", Sound.BGM.getVolume("m00_title_rain_intro_loop_sus"), 0f,
					Sound.BGM.getFadeOutTime("m00_title_rain_intro_loop_sus"));
				GameObject.Find("TimeSliderRipple").GetComponent<Animator>().SetTrigger("Start");
				GameObject.Find("GameManager").GetComponent<GameManager>().playGameBGM();
				GameManager.switchGameState(GameManager.State.MainGame);
				break;
			case JumpState.Ranking:
				immediately = true;
				break;
			case JumpState.Option:
				immediately = true;
				break;
			}
			mJumpState = mState;
			Sound.SE.playSE("ui_touch_enter_w_l_01");
			TitleScreen.CloseTitleScreen(immediately);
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
			case JumpState.GameStart:
				// Nothing is left to do; OnMouseDown already switched the game state.
				break;
			case JumpState.Ranking:
				RankingScreen.OpenScreen(immediately);
				break;
			case JumpState.Option:
				OptionPauseScreen.OpenOptionScreen(immediately);
				break;
			}
		}
		#endregion
	}

}
