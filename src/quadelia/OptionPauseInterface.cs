/*
 * Handles the buttons of the option and pause screens; each instance is one button, and
 * ButtonSpiece picks its action. Volume levels, layout side and both enable flags are static, so
 * every button and the static load, save and layout calls share one state. A click, or the
 * inherited mIsTouch flag polled in Update, runs the action at once and records the button in
 * mJumpState; jumpToNextState then finishes the transition. BGM and SE buttons step down through
 * levels 3 to 0 and wrap, scaling audio volume from the first value seen; Layout toggles the HUD
 * side.
 */
using UnityEngine;

namespace quadelia
{
	/// <summary>
	/// オプション・ポーズ画面inでのボタン
	/// </summary>
	public class OptionPauseInterface : BaseInterface
	{
		public ButtonSpieces ButtonSpiece;
		/// <summary>
		/// Levels run 0 to this value, matching child objects BGMButton0 to BGMButton3 (and
		/// SEButton0 to SEButton3 for SE).
		/// </summary>
		const int mBGMVolMax = 3;
		const int mSEVolMax = 3;

		static PauseButton mPauseButton;



		[SerializeField]
		[Header("(クレジットボタンのみ)オプション画面")]
		GameObject m_ObjOptionPauseScreen;

		[Header("(クレジットボタンのみ)クレジット画面")]
		[SerializeField]
		GameObject m_ObjCreditScreen;


		// 状態操作
		static int mBGMVol = mBGMVolMax;
		/// <summary>
		/// -1 marks the default as not yet captured; the first volume change stores the current
		/// volume, so later levels scale that base instead of compounding.
		/// </summary>
		static float mDefaultBGMVol = -1f;
		static int mSEVol = mSEVolMax;
		static float mDefaultSEVol = -1f;
		static ButtonSpieces mJumpState;
		/// <summary>
		/// A press acts only when both mIsButtonActive and mIsEnableButtons are true, set through
		/// setIsButtonActive and setEnableButtons.
		/// </summary>
		static bool mIsButtonActive = false;
		static bool mIsEnableButtons = true;
		static SliderPosition mSliderPosition = SliderPosition.Left; // ポジション変更
		/// <summary>
		/// These enum values are not what gets saved; saveVolume writes 1 for Right and 0 for Left.
		/// </summary>
		enum SliderPosition : byte
		{
			Right	= 0,
			Left	= 1,
		}

		override protected void Start ()
		{
			// The reference is static and cached, so every button and changeLayout share one
			// PauseButton found by name.
			if(mPauseButton == null)
			{
				mPauseButton = GameObject.Find("PauseButton").GetComponent<PauseButton>();
			}
			// Brings this button's icon in line with the shared state when it appears.
			switch(ButtonSpiece)
			{
			case ButtonSpieces.BGM:
				changeBGMIcon();
				break;
			case ButtonSpieces.SE:
				changeSEIcon();
				break;
			case ButtonSpieces.Layout:
				changeLayoutIcon();
				break;
			}
		}

		void Update ()
		{
			if(mIsTouch)
			{
				OnMouseDown();
			}
		}

		void OnMouseDown()
		{
			// A rejected press still clears mIsTouch, so Update stops calling OnMouseDown.
			if(!mIsEnableButtons || !mIsButtonActive)
			{
				mIsTouch = false;
				return;
			}

			switch(ButtonSpiece)
			{
			case ButtonSpieces.OptionBack:
				OptionPauseScreen.CloseOptionScreen(true);
				break;
			case ButtonSpieces.PauseBack:
				OptionPauseScreen.ClosePauseScreen(true);
				break;
			case ButtonSpieces.PauseTitle:
				// Fades out, closes the pause screen, fades the stage BGM toward 0 and starts the
				// title BGM; the reset and the move to the title happen later in jumpToNextState.
				FadeMask.setFade(FadeMask.State.FadeOut, 1f);
				OptionPauseScreen.ClosePauseScreen(false);
				Sound.BGM.fadeOutPrepare(Sound.BGMList.STAGE, Sound.BGM.getVolume(Sound.BGMList.STAGE), 0f,
					Sound.BGM.getFadeOutTime(Sound.BGMList.STAGE));
				GameObject.Find("GameManager").GetComponent<GameManager>().playTitleBGM();
				break;
			case ButtonSpieces.PauseRetry:
				FadeMask.setFade(FadeMask.State.FadeOut, 1f);
				OptionPauseScreen.ClosePauseScreen(false);
				break;
			case ButtonSpieces.BGM:
				mBGMVol--;
				// Wraps below zero, so presses cycle 3, 2, 1, 0, 3.
				mBGMVol = (mBGMVol < 0)? mBGMVolMax : mBGMVol;
				changeBGMIcon();
				changeBGMVol();
				break;
			case ButtonSpieces.SE:
				mSEVol--;
				mSEVol = (mSEVol < 0)? mSEVolMax : mSEVol;
				changeSEIcon();
				changeSEVol();
				break;
			case ButtonSpieces.Layout:
				if(mSliderPosition == SliderPosition.Left)
				{
					mSliderPosition = SliderPosition.Right;
				}
				else
				{
					mSliderPosition = SliderPosition.Left;
				}
				changeLayout();
				changeLayoutIcon();
				break;
			case ButtonSpieces.Credit:
				m_ObjOptionPauseScreen.SetActive(false);
				m_ObjCreditScreen.SetActive(true);
				break;
			case ButtonSpieces.CreditBack:
				m_ObjCreditScreen.SetActive(false);
				m_ObjOptionPauseScreen.SetActive(true);
				break;
			}
			// Recorded for every button kind; for BGM, SE and Layout, jumpToNextState does nothing
			// with it.
			mJumpState = ButtonSpiece;
			Sound.SE.playSE("ui_touch_enter_w_l_01");
			mIsTouch = false;
		}

		void changeBGMIcon()
		{
			// Hides every level icon, then shows only the current one.
			for(int i=0; i<=mBGMVolMax; i++)
			{
				transform.FindChild("BGMButton"+i).gameObject.SetActive(false);
			}
			transform.FindChild("BGMButton"+mBGMVol).gameObject.SetActive(true);
		}

		static void changeBGMVol()
		{
			if(mDefaultBGMVol < 0f)
			{
				// Example: default 0.8 at level 2 gives 0.8*2/3, about 0.533; the float default
				// makes this float division.
				mDefaultBGMVol = Sound.BGM.BGMVolume;
			}
			Sound.BGM.BGMVolume = mDefaultBGMVol * mBGMVol / mBGMVolMax;
		}

		void changeSEIcon()
		{
			for(int i=0; i<=mSEVolMax; i++)
			{
				transform.FindChild("SEButton"+i).gameObject.SetActive(false);
			}
			transform.FindChild("SEButton"+mSEVol).gameObject.SetActive(true);
		}

		static void changeSEVol()
		{
			if(mDefaultSEVol < 0f)
			{
				mDefaultSEVol = Sound.SE.SEVolume;
			}
			Sound.SE.SEVolume = mDefaultSEVol * mSEVol / mSEVolMax;
		}

		/// <summary>
		/// Static, so loadVolume can apply the layout without a button instance; it finds the HUD
		/// objects by name on each call.
		/// </summary>
		public static void changeLayout()
		{
			if(mPauseButton == null)
			{
				mPauseButton = GameObject.Find("PauseButton").GetComponent<PauseButton>();
			}
			if(mSliderPosition == SliderPosition.Right)
			{
				GameObject.Find("TimeSlider").GetComponent<TimeSliderPosition>().setRight();
				GameObject.Find("MainCamera").GetComponent<MainCameraPosition>().setRight();
				GameObject.Find("Score").GetComponent<ScorePosition>().setRight();
				mPauseButton.setRight();
			}
			else
			{
				GameObject.Find("TimeSlider").GetComponent<TimeSliderPosition>().setLeft();
				GameObject.Find("MainCamera").GetComponent<MainCameraPosition>().setLeft();
				GameObject.Find("Score").GetComponent<ScorePosition>().setLeft();
				mPauseButton.setLeft();
			}
		}

		void changeLayoutIcon()
		{
			if(mSliderPosition == SliderPosition.Right)
			{
				transform.FindChild("LayoutButtonL").gameObject.SetActive(false);
				transform.FindChild("LayoutButtonR").gameObject.SetActive(true);
			}
			else
			{
				transform.FindChild("LayoutButtonL").gameObject.SetActive(true);
				transform.FindChild("LayoutButtonR").gameObject.SetActive(false);
			}
		}

		public static void setEnableButtons(bool flag)
		{
			mIsEnableButtons = flag;
		}

		/// <summary>
		/// 音量ロード
		/// </summary>
		public static void loadVolume()
		{
			// Missing keys fall back to full volume and the Left layout.
			mBGMVol = PlayerPrefs.GetInt("quadelia:BGMVol:", mBGMVolMax);
			mSEVol = PlayerPrefs.GetInt("quadelia:SEVol:", mSEVolMax);
			// If the default has not been captured yet, this captures the unscaled volume current
			// at this point.
			changeBGMVol();
			changeSEVol();
			// Any stored value above 0 means Right.
			bool isRight = PlayerPrefs.GetInt("quadelia:LayoutR:", 0) > 0;
			if(isRight)
			{
				mSliderPosition = SliderPosition.Right;
			}
			else
			{
				mSliderPosition = SliderPosition.Left;
			}
			changeLayout();
		}

		/// <summary>
		/// 音量セイブ
		/// </summary>
		public static void saveVolume()
		{
			PlayerPrefs.SetInt("quadelia:BGMVol:", mBGMVol);
			PlayerPrefs.SetInt("quadelia:SEVol:", mSEVol);
			int isRight = 0;
			if(mSliderPosition == SliderPosition.Right)
			{
				isRight = 1;
			}
			PlayerPrefs.SetInt("quadelia:LayoutR:", isRight);
		}

		public static void setIsButtonActive(bool flag)
		{
			mIsButtonActive = flag;
		}

		public static void jumpToNextState(bool immediately)
		{
			// Reads the button recorded by the last accepted press; immediately is passed only to
			// TitleScreen.OpenTitleScreen.
			switch(mJumpState)
			{
			case ButtonSpieces.OptionBack:
				TitleScreen.OpenTitleScreen(true);
				break;
			case ButtonSpieces.PauseBack:
				// pushed(false) toggles the PauseButton back to running without its cancel sound.
				mPauseButton.pushed(false);
				break;
			case ButtonSpieces.PauseTitle:
				FadeMask.setFade(FadeMask.State.FadeIn, 1f);
				mPauseButton.pushed(false);
				GameManager.resetGame();
				TitleScreen.OpenTitleScreen(immediately);
				break;
			case ButtonSpieces.PauseRetry:
				FadeMask.setFade(FadeMask.State.FadeIn, 1f);
				mPauseButton.pushed(false);
				GameManager.restartSetting();
				GameManager.switchGameState(GameManager.State.MainGame);
				break;
			// Volume and layout buttons need no transition, and credit buttons have no case.
			case ButtonSpieces.BGM:
				break;
			case ButtonSpieces.SE:
				break;
			case ButtonSpieces.Layout:
				break;
			}
		}

		public enum ButtonSpieces
		{
			OptionBack,
			PauseBack,
			PauseRetry,
			PauseTitle,
			BGM,
			SE,
			Layout,
			Credit,
			CreditBack,
		}
	}

}
