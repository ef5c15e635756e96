/*
 * Keeps the game's phase (title, main game or result) and the score in static fields, so other
 * classes can read them through static getters without holding a reference to this component.
 * While the phase is MainGame, each frame adds to the score at a rate scaled by GameTimer's time
 * scale and redraws it on the Score sprite font. switchGameState runs the side effects for the new
 * phase before it stores that phase. restartSetting puts the play field back to its starting
 * layout by locating scene objects by name. Start must run before switchGameState(State.MainGame)
 * is called, because that case uses the pause button cached in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace quadelia
{
	public class GameManager : MonoBehaviour
	{
		public enum State : byte
		{
			MainGame,
			Title,
			Result,
		};

		private enum SliderPosition : byte
		{
			Right,
			Left,
		}

		/// <summary>
		/// Awake copies this Inspector value into the static BaseSpeed, so other code can read the
		/// speed without a reference to this component.
		/// </summary>
		public float BaseSpeedEditor = 1.0f;
		public static float BaseSpeed;

		private static State mGameState = State.Title;

		private static float mScore = 0.0f;
		public float ScoreRate = 5.0f;

		private static GameObject mPauseButton;
		
		private static SpriteFont mScoreSpriteFont;

	 	/// <summary>
	 	/// Static flag, so the first Update of the first instance starts the rain and title audio
	 	/// and draws the score once; later instances see false and skip this. Doing it in Update
	 	/// rather than in Start ensures Start has already cached mScoreSpriteFont.
	 	/// </summary>
	 	private static bool first = true;
	
		// Use this for initialization
		void Awake()
		{
			Application.targetFrameRate = 90;
			BaseSpeed = BaseSpeedEditor;
		}

		// Use this for initialization
		void Start()
		{

			mGameState = State.Title;
			mScore = 0.0f;

			InputPlayerName.loadName();

			if (mPauseButton == null)
			{
				mPauseButton = GameObject.Find("PauseButton");
			}
			if (mScoreSpriteFont == null)
			{
				mScoreSpriteFont = GameObject.Find("Score").GetComponent<SpriteFont>();
			}

		}
	
		// Update is called once per frame
		void Update()
		{
			if (first)
			{
				StartCoroutine("playRainSoundAndTitleBGM");
				mScoreSpriteFont.setText(Mathf.FloorToInt(mScore), 5);

				first = false;
			}

			if (mGameState == State.MainGame)
			{
				// Score grows with time scaled by the current time scale; for example ScoreRate 5,
				// a 0.02 s frame and time scale 2 add 5 × 0.02 × 2 = 0.2 points.
				mScore += ScoreRate * Time.deltaTime * GameTimer.getTimeScale();

				mScoreSpriteFont.setText(Mathf.FloorToInt(mScore), 5);
			}
		}

		IEnumerator playRainSoundAndTitleBGM()
		{
			 yield return new WaitForSeconds(0.332f);

			 Sound.SE.playSingleSE("env_rain_s_w_01_lp");
			 Sound.SE.fadeInPrepare("env_rain_s_w_01_lp", 0.0f, Sound.SE.getVolume("env_rain_s_w_01_lp"), Sound.SE.getFadeInTime("env_rain_s_w_01_lp"));

			Sound.BGM.initVolume ("m00_title_rain_intro_loop_sus");
			Sound.BGM.playBGM("m00_title_rain_intro_loop_sus");
		}

		public void playTitleBGM()
		{
			StartCoroutine("playTitleBGM_");
		}

		IEnumerator playTitleBGM_()
		{
			// The one-second wait happens before stopAllBGM, so the current track keeps playing
			// until the new one starts.
			yield return new WaitForSeconds(1);

			Sound.BGM.stopAllBGM();
			Sound.BGM.initVolume ("m00_title_rain_intro_loop_sus");
			Sound.BGM.playBGM("m00_title_rain_intro_loop_sus");
		}

		public void playGameBGM()
		{
			StartCoroutine("playGameBGM_");
		}

		IEnumerator playGameBGM_()
		{
			yield return new WaitForSeconds(1);

			Sound.BGM.stopAllBGM();
			Sound.BGM.initVolume (Sound.BGMList.STAGE);
			Sound.BGM.playBGM(Sound.BGMList.STAGE);
		}




		public static State getGameState()
		{
			return mGameState;
		}

		/// <summary>
		/// Side effects are chosen from the target state while mGameState still holds the previous
		/// state, and the new state is stored only at the end. Because of this, the MainGame case
		/// can tell a restart from the result screen (field reset) apart from a start from the
		/// title (no reset).
		/// </summary>
		public static void switchGameState(State state)
		{
			switch (state)
			{
			case State.Title:
				TitleScreen.OpenTitleScreen(false);
				break;
			case State.MainGame:
				if (mGameState == State.Result)
				{
					restartSetting();
				}
				// Makes the pause button visible and clickable again by enabling both its renderer
				// and its collider.
				mPauseButton.GetComponent<SpriteRenderer>().enabled = true;
				mPauseButton.GetComponent<Collider2D>().enabled = true;
				break;
			case State.Result:
				ResultScreen.OpenScreen(false);
				break;
			default:
				break;
			}
			
			mGameState = state;
		}

		public static void reset()
		{
			switchGameState(State.Title);
		}

		/// <summary>
		/// Clears the play field first and then returns to the title screen.
		/// </summary>
		public static void resetGame()
		{
			restartSetting();
			reset();
		}


		/// <summary>
		/// Destroys every object that carries DestroyOnReset, then calls reset on each named scene
		/// object and returns pooled effects to FXPool. GameObject.Find returns null when a name is
		/// missing, so each of these objects must exist in the scene or the call throws. The score
		/// is zeroed last.
		/// </summary>
		public static void restartSetting()
		{
			DestroyOnReset[] drs = FindObjectsOfType<DestroyOnReset>();

			for (int i = 0; i < drs.Length; i++)
			{
				Destroy(drs[i].gameObject);
			}

			GameObject.Find("GameScroll").GetComponent<GameScroll>().reset();
			GameObject.Find("TimeSliderKnob").GetComponent<TimeSlider>().reset();

			BackGroundMiddle.reset();
			GameObject.Find("FarBG").GetComponent<ScrollFar>().reset();
			GameObject.Find("Player").GetComponent<Player>().reset();
			GameObject.Find("Directional light").GetComponent<DirectionalLightController>().reset();
			GameObject.Find ("HighscoreSeedLeaf").GetComponent<HighscoreSeedLeaf>().reset();

			GameObject.Find ("TimeSliderRipple").GetComponent<TimeSliderRipple>().reset();

			Singleton<FXPool>.Instance.PoolObjectAll();
							
			Mist.reset ();

			mScore = 0.0f;
		}

		public static int getScore()
		{
			// Rounds down, so a stored score of 12.9 is reported as 12.
			return Mathf.FloorToInt(mScore);
		}

		/// <summary>
		/// When the application is suspended during the main game and is not already paused, this
		/// presses the pause button in code, so the game comes back paused. Sound handling is
		/// forwarded only if a SoundEnvInterface object exists.
		/// </summary>
		void OnApplicationPause(bool status)
		{
			if(GameObject.Find("SoundEnvInterface"))
			{
				Debug.Log("FInd!");
				GameObject.Find("SoundEnvInterface").GetComponent<SoundEnvInterface>().OnApplicationPauseAdd(status);
			}

			if (status && mGameState == State.MainGame)
			{
				if (!mPauseButton.GetComponent<PauseButton>().getIsPause())
				{
					mPauseButton.GetComponent<PauseButton>().pushed(false);
				}
			}
		}
	}

}
