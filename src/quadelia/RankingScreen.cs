/*
 * Opens and closes a ranking overlay listing the local EASY-difficulty scores and names from the
 * GameManager's ScoreManager. Opening fills the cells and starts a fade-in timer that Update
 * counts down. Closing hides the overlay and reopens the title screen once the fade-out timer runs
 * out. Alpha changes apply to the sprites, text meshes and SpriteFont colours found under the
 * object in Start.
 */
using UnityEngine;

namespace quadelia
{
	// ランキング画面クラス
	public class RankingScreen : MonoBehaviour
	{
		/// <summary>
		/// Both fades last zero seconds, so opening and closing finish on the next Update after the
		/// call.
		/// </summary>
		private const float mFadeInTime = 0;
		private const float mFadeOutTime = 0;

		private static GameObject mInstance;
		private static ScoreManager mScoreManager;
		private static float mFadeInTimer = float.NegativeInfinity;
		private static float mFadeOutTimer = float.NegativeInfinity;

		SpriteRenderer[] mSpriteRenderers;
		TextMesh[] mTextMeshes;
		SpriteFont[] mSpriteFonts;

		// スタート
		void Start()
		{
			if (mInstance == null)
			{
				mInstance = transform.FindChild("Screen").gameObject;
				mInstance.SetActive(false);
			}
			if (mScoreManager == null)
			{
				mScoreManager = GameObject.Find("GameManager").GetComponent<ScoreManager>();
			}
			
			// The overlay is enabled briefly so that GetComponentsInChildren, which skips inactive
			// objects, also finds its renderers.
			mInstance.SetActive(true);
			// カラー設定を行うために一旦オブジェクトを有効に
			mSpriteRenderers = GetComponentsInChildren<SpriteRenderer>();
			mTextMeshes = GetComponentsInChildren<TextMesh>();
			mSpriteFonts = GetComponentsInChildren<SpriteFont>();
			mInstance.SetActive(false);
		}
		
		// アップデート
		void Update ()
		{
			if (mFadeInTimer != float.NegativeInfinity)
			{
				if (Input.GetMouseButtonDown(0) && mFadeInTimer != mFadeInTime)
				{
					mFadeInTimer = -0.1f;
				}
				mFadeInTimer -= Time.deltaTime;
				if (mFadeInTimer < 0)
				{
					RankingInterface.setIsButtonActive(true);
					setAlpha(1.0f);
					mFadeInTimer = float.NegativeInfinity;
					return;
				}
				float rate = 1.0f - mFadeInTimer / mFadeInTime;
				setAlpha(rate);
			}
			if (mFadeOutTimer != float.NegativeInfinity)
			{
				if (Input.GetMouseButtonDown(0) && mFadeOutTimer != mFadeOutTime)
				{
					mFadeOutTimer = -0.1f;
				}
				mFadeOutTimer -= Time.deltaTime;
				if (mFadeOutTimer < 0)
				{
					mInstance.SetActive(false);
					// Ending the fade-out hands control back to the title screen, which opens
					// immediately.
					TitleScreen.OpenTitleScreen(true);
					mFadeOutTimer = float.NegativeInfinity;
					return;
				}
				float rate = mFadeOutTimer / mFadeOutTime;
				setAlpha(rate);
			}
		}

		public static void OpenScreen(bool immediately = false)
		{
			if (mInstance == null)
			{
				Debug.LogError("RankingScreen.OpenScreen() : ポインタが格納されていません");
				return;
			}
			mInstance.SetActive(true);
			// The cells are refilled on every open, so they show the scores held at that moment.
			displayRanking();
			RankingInterface.setIsButtonActive(false);
			mFadeInTimer = immediately ? -1 : mFadeInTime;
		}
		
		public static void CloseScreen(bool immediately = false)
		{
			if (mInstance == null)
			{
				Debug.LogError("RankingScreen.CloseScreen() : ポインタが格納されていません");
				return;
			}
			RankingInterface.setIsButtonActive(false);
			mFadeOutTimer = immediately ? -1 : mFadeOutTime;
		}

		public static void displayRanking()
		{
			for (int i = 0; i < ScoreManager.MAX_RANK_NUM; ++i)
			{
				// Cells must be named RankingCell1 up to RankingCellN, where N is MAX_RANK_NUM,
				// and each needs Score and Name children. Rank i fills cell i + 1.
				Transform cell = mInstance.transform.FindChild("RankingCell" + (i + 1));
				cell.FindChild("Score").gameObject.GetComponent<SpriteFont>().setText(mScoreManager.getLocalScore(ScoreManager.DifficultyType.EASY, i));
				cell.FindChild("Name").gameObject.GetComponent<TextMesh>().text = mScoreManager.getLocalName(ScoreManager.DifficultyType.EASY, i);
			}
		}

		// アルファ値を変更
		private void setAlpha(float alpha)
		{
			for (int i = 0; i < mSpriteRenderers.Length; ++i)
			{
				Color color = mSpriteRenderers[i].color;
				color.a = alpha;
				mSpriteRenderers[i].color = color;
			}
			for (int i = 0; i < mTextMeshes.Length; ++i)
			{
				Color color = mTextMeshes[i].color;
				color.a = alpha;
				mTextMeshes[i].color = color;
			}
			for (int i = 0; i < mSpriteFonts.Length; ++i)
			{
				// SpriteFont exposes its colour through FontColor, which is changed the same way
				// as the other renderers.
				Color color = mSpriteFonts[i].FontColor;
				color.a = alpha;
				mSpriteFonts[i].FontColor = color;
			}
		}
	}
}
