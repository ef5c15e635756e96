/*
 * Runs a fade-to-color scene change on an overlay kept across loads. A load starts with activation
 * held back, and the overlay's alpha rises over fadeTime, showing loadingObj past halfway. Once
 * the load reaches 0.9 progress, every other object is destroyed and activation is allowed. After
 * the new scene is done, the alpha falls back and the overlay destroys itself. ChangeFadeScene
 * must be called before the first Update, since the idle NONE state destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace submit
{
	public class Fade : MonoBehaviour {
		public enum STATE{
			NONE,
			FADE_IN,	// フェイドイン開始
			LOAD_WAIT,	// フェードイン終了待ち
			FADE_OUT	// フェードアウト終了
		}
		
		/// <summary>
		/// Starts at NONE, so only ChangeFadeScene moves it out of the self-destroying idle state.
		/// </summary>
		private STATE		mState;
		private STATE		mPreState;
		private Color		mColor;
		private GameTimer	mFadeTimer;
		private AsyncOperation mAsync;
		private Image		mImage;
		
		public GameObject	loadingObj;
		public Color		fadeColor = Color.black;
		public float		fadeTime = 0.5f;
		
		// Use this for initialization
		void Start () {
			// このスクリプトがアタッチされているオブジェクトは破棄されないようにする
			DontDestroyOnLoad( gameObject.transform.parent.gameObject );
			mFadeTimer	= new GameTimer(fadeTime);
			mColor		=  fadeColor;
			// Starts fully transparent; Update only changes alpha and keeps the RGB of fadeColor.
			mColor.a	=  0;
			mImage		= GetComponentInChildren<Image>();
			loadingObj.SetActive( false );
		}
		
		// Update is called once per frame
		void Update () {
			var state = mState;
			if( state != mPreState ) {
				mPreState = state;
			}
			switch(mState)
			{
			case STATE.NONE:
				Destroy(transform.parent.gameObject);
				break;
			case STATE.FADE_IN:
				// タイマー更新.
				mFadeTimer.Update();
				
				// テクスチャの色を変える事で現在のフェードの状態を受け取る.
				mColor.a = Mathf.Lerp(0f, 1f, mFadeTimer.timeRate);
				mImage.color = mColor;

				if( mFadeTimer.timeRate > 0.5f && loadingObj.activeSelf == false ) {		// 半分フェードイン中に表示.
					loadingObj.SetActive( true );
				}
				
				// Unity holds progress at 0.9 while activation is disallowed, so this waits for
				// both a full fade-in and a finished load before tearing down the old scene.
				if( mFadeTimer.IsTimeUp() && mAsync.progress >= 0.9f) {
					DestroyAll();
					System.GC.Collect ();
					mState = STATE.FADE_OUT;
					// Reset so FADE_OUT reuses the same timer from rate 0 and fades out over
					// fadeTime as well.
					mFadeTimer.Reset();
					mAsync.allowSceneActivation = true;
				}
				break;
			case STATE.FADE_OUT:
				// Alpha stays at 1 until the new scene has activated, which hides the switch.
				if( mAsync.isDone ) {
					mFadeTimer.Update();
					loadingObj.SetActive( false );

					// テクスチャの色を変える事で現在のフェードの状態を受け取る.
					mColor.a = Mathf.Lerp(1f, 0f, mFadeTimer.timeRate);
					mImage.color = mColor;
					
					if( mFadeTimer.IsTimeUp() ) {
						mState = STATE.NONE;
						mFadeTimer.Reset();
					}
				}
				break;
			}
		}
		
		/// <summary>
		/// シーン遷移
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		public void ChangeFadeScene( string sceneName )
		{
			if( mState == STATE.NONE ) {
				mAsync = Application.LoadLevelAsync(sceneName);
				mAsync.allowSceneActivation = false;
				mState = STATE.FADE_IN;
			}
		}
		
		/// <summary>
		/// シーン遷移
		/// </summary>
		/// <param name="asyncOperation">AsyncOperation.</param>
		public void ChangeFadeScene( AsyncOperation asyncOperation )
		{
			if( mState == STATE.NONE ) {
				mAsync = asyncOperation;
				mState = STATE.FADE_IN;
			}
		}
		
		// ロード終了チェック.
		IEnumerator LoadAsync( string nextScene )
		{
			mAsync = Application.LoadLevelAsync(nextScene);
			mAsync.allowSceneActivation = false;
			while( mAsync.progress < 0.9f )
			{
				Debug.Log("mAsync.isDone");
				// 1フレーム待機
				yield return new WaitForEndOfFrame();
			}
			
			yield return mAsync;
		}
		
		private void DestroyAll() {
			GameObject[] all = FindObjectsOfType<GameObject>();
			for (int i = 0; i < all.Length; ++i) {
				// Objects are kept by name, so any object named like this one or its parent
				// survives too.
				if (all[i].name != gameObject.name && all[i].name != gameObject.transform.parent.name) {
					Destroy(all[i]);
				}
			}
		}
		
		// フェード中のレートを取得.
		public float getRate()
		{
			// Before Start has built the timer, the rate reads as 0.
			if( mFadeTimer == null ) {
				return 0.0f;
			}
			return mFadeTimer.timeRate;
		}
		
		// 現在のステート取得.
		public STATE getState()
		{
			return mState;
		}

		public void playStartSE()
		{
		}
	}
}
