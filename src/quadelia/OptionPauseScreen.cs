/*
 * Shows and hides a shared overlay holding the pause and option panels, fading the alpha of all
 * child sprites and text together. Static Open and Close calls enable a panel and start a timer
 * that Update counts down. When a fade ends, it either re-enables the interface buttons or hides
 * every panel and tells OptionPauseInterface to advance. Start caches the children and their
 * renderers, so the static calls work only after it has run.
 */
using UnityEngine;

namespace quadelia
{
	// ポーズ開いている時のオプション画面クラス
	public class OptionPauseScreen : MonoBehaviour
	{
		/// <summary>
		/// A value of zero makes the fade-in end on the first Update after opening.
		/// </summary>
		private const float mFadeInTime = 0;
		public const float mFadeOutTime = 1;

		private static GameObject mInstance;
		private static GameObject mOptionScreen;
		private static GameObject mPauseScreen;
		private static float mFadeInTimer = float.NegativeInfinity;
		private static float mFadeOutTimer = float.NegativeInfinity;

		SpriteRenderer[] mSpriteRenderers;
		TextMesh[] mTextMeshes;

		// スタート
		void Start()
		{
			if (mInstance == null)
			{
				// Because these fields are static, the children are looked up by name only once,
				// by whichever instance starts first.
				mInstance = transform.FindChild("Screen").gameObject;
				mInstance.SetActive(false);
			}
			if (mOptionScreen == null)
			{
				mOptionScreen = transform.FindChild("OptionScreen").gameObject;
			}
			if (mPauseScreen == null)
			{
				mPauseScreen = transform.FindChild("PauseScreen").gameObject;
			}
			
			OptionPauseInterface.loadVolume();

			// カラー設定を行うために一旦オブジェクトを有効に
			mInstance.SetActive(true);
			mOptionScreen.SetActive(true);
			mPauseScreen.SetActive(true);
			// カラー設定
			mSpriteRenderers = GetComponentsInChildren<SpriteRenderer>();
			mTextMeshes = GetComponentsInChildren<TextMesh>();

			mInstance.SetActive(false);
			mOptionScreen.SetActive(false);
			mPauseScreen.SetActive(false);
		}
		
		// アップデート
		void Update ()
		{
			if (mFadeInTimer != float.NegativeInfinity)
			{
				// A click skips a fade in progress. A click on the frame the fade starts is
				// ignored, because the timer still equals its start value.
				if (Input.GetMouseButtonDown(0) && mFadeInTimer != mFadeInTime)
				{
					mFadeInTimer = -0.1f;
				}
				mFadeInTimer -= Time.deltaTime;
				if (mFadeInTimer < 0)
				{
					// Buttons stay disabled for the whole fade and are re-enabled only here.
					OptionPauseInterface.setIsButtonActive(true);
					setAlpha(1.0f);
					mFadeInTimer = float.NegativeInfinity;
					return;
				}
				float rate = 1.0f - mFadeInTimer / mFadeInTime;
				setAlpha(rate);
			}
			if (mFadeOutTimer != float.NegativeInfinity)
			{
				bool clickOn = false;
				if (Input.GetMouseButtonDown(0) && mFadeOutTimer != mFadeOutTime)
				{
					mFadeOutTimer = -0.1f;
					// clickOn tells OptionPauseInterface whether a click cut the fade-out short.
					clickOn = true;
				}
				mFadeOutTimer -= Time.deltaTime;
				if (mFadeOutTimer < 0)
				{
					mInstance.SetActive(false);
					mPauseScreen.SetActive(false);
					mOptionScreen.SetActive(false);
					// All three panels are hidden, whichever one was open.
					OptionPauseInterface.jumpToNextState(clickOn);
					mFadeOutTimer = float.NegativeInfinity;
					return;
				}
				// Example: with 1 second and 0.4 left, alpha is 0.4.
				float rate = mFadeOutTimer / mFadeOutTime;
				setAlpha(rate);
			}
		}

		// 普遍的なオプション画面を開く
		static void OpenCommonScreen(bool immediately = false)
		{
			if (mInstance == null)
			{
				Debug.LogError("OptionPauseScreen.OpenCommonScreen() : ポインタが格納されていません"); return;
			}
			mInstance.SetActive(true);
			OptionPauseInterface.setIsButtonActive(false);
			// -1 is already below zero, so the next Update finishes the fade at once.
			mFadeInTimer = immediately ? -1 : mFadeInTime;
		}
		
		// 普遍的なオプション画面を閉じる
		static void CloseCommonScreen(bool immediately = false)
		{
			if (mInstance == null)
			{
				Debug.LogError("OptionPauseScreen.CloseCommonScreen() : ポインタが格納されていません"); return;
			}
			// Volume is saved whenever either screen closes, before the fade starts.
			OptionPauseInterface.saveVolume();
			OptionPauseInterface.setIsButtonActive(false);
			mFadeOutTimer = immediately ? -1 : mFadeOutTime;
		}

		// ポーズ画面を開く
		public static void OpenPauseScreen(bool immediately = false)
		{
			if (mPauseScreen == null)
			{
				Debug.LogError("OptionPauseScreen.OpenPauseScreen() : ポインタが格納されていません");
				return;
			}
			mPauseScreen.SetActive(true);
			OpenCommonScreen(immediately);
		}
		
		// ポーズ画面を閉じる
		public static void ClosePauseScreen(bool immediately = false)
		{
			if (mPauseScreen == null)
			{
				Debug.LogError("OptionPauseScreen.ClosePauseScreen() : ポインタが格納されていません");
				return;
			}
			// The pause panel is not hidden here; Update hides it when the fade-out ends.
			CloseCommonScreen(immediately);
		}

		// オプション画面を開く
		public static void OpenOptionScreen(bool immediately = false)
		{
			if (mOptionScreen == null)
			{
				Debug.LogError("OptionPauseScreen.OpenOptionScreen() : ポインタが格納されていません"); return;
			}
			mOptionScreen.SetActive(true);
			OpenCommonScreen(immediately);
		}
		
		// オプション画面を閉じる
		public static void CloseOptionScreen(bool immediately = false)
		{
			if (mOptionScreen == null)
			{
				Debug.LogError("OptionPauseScreen.CloseOptionScreen() : ポインタが格納されていません"); return;
			}
			CloseCommonScreen(immediately);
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
		}
	}
}
