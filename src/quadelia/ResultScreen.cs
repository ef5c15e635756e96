/*
 * Runs the result screen through static state. Start caches the child named Screen together with
 * its renderers and text meshes, so it must run before OpenScreen. OpenScreen fills in the score
 * and starts a fade-in timer and a high-score timer. Update counts the timers down; at the end of
 * the fade-in it enables buttons and shows popups. CloseScreen starts a fade-out that ends by
 * hiding the screen and calling ResultInterface.jumpToNextState.
 */
using UnityEngine;

namespace quadelia
{
	public class ResultScreen : MonoBehaviour {

		private const float mFadeInTime = 0.5f;
		public const float mFadeOutTime = 1f;
		private const float mBlankTimeBeforeFadeIn = 1.6f;
		private const float mHighScoreAppearTime = 0.5f;
		
		/// <summary>
		/// NegativeInfinity marks a timer as idle; Update checks each timer against it before
		/// counting it down.
		/// </summary>
		private static float mFadeInTimer = float.NegativeInfinity;
		private static float mFadeOutTimer = float.NegativeInfinity;
		private static float mHighScoreTimer = float.NegativeInfinity;
		
		private static GameObject mInstance;
		private static int mScore = 0;
		private static int mHighScore = 0;
		private static SpriteRenderer[] mSpriteRenderers = null;
		private static TextMesh[] mTextMeshes = null;
		private static SpriteRenderer mNewRecordSprite;
		
		
		// Use this for initialization
		void Start () {
			// Only the first instance stores its Screen child; later Starts reuse it but still
			// refresh the renderer arrays.
			if (mInstance == null) {
				mInstance = transform.FindChild ("Screen").gameObject;
				mInstance.SetActive (false);
			}
			
			// 子以下を有効にすることで確実にResultScene以下のコンポーネントを取得できるように
			mInstance.SetActive (true);
			mSpriteRenderers = GetComponentsInChildren<SpriteRenderer>();
			mTextMeshes = GetComponentsInChildren<TextMesh>();
			mNewRecordSprite = mInstance.transform.FindChild("NewRecordFont").GetComponent<SpriteRenderer>();
			mInstance.SetActive (false);
		}

		// Update is called once per frame
		void Update () {
			
			
			// ここから下がFadeIn処理
			if (mFadeInTimer != float.NegativeInfinity) {
				// どこかが押されたら2.1からスキップ（CloseScreenの処理が１秒後なので）
				if (Input.GetMouseButtonDown (0) && mFadeInTimer != (mFadeInTime + mBlankTimeBeforeFadeIn)) {
					// Setting -0.1 makes the timer fall below zero after this frame's subtraction,
					// so the fade finishes at once. A click is ignored while the timer still holds
					// its 2.1 start value.
					mFadeInTimer = -0.1f;
				}
				
				mFadeInTimer -= Time.deltaTime;
				// The timer starts at 2.1, so the screen stays transparent for 1.6 s and then
				// fades in over 0.5 s; at 0.25 the alpha is 0.5.
				if (mFadeInTimer < mFadeInTime) {
					// 0を下回ったらフェードイン終了
					if (mFadeInTimer < 0f) {
						ResultInterface.setIsButtonActive (true);
						setAlpha (1f);
						mFadeInTimer = float.NegativeInfinity;
						submit.PopupWindow.Instance.AddResultCount();
						submit.PopupWindow.Instance.DisplayPopupWindow();
						// The high-score popup appears when the score ties or beats the high
						// score, while NewRecordFont below needs a strictly higher score.
						if(mScore >= mHighScore){
							submit.PopupWindow.Instance.DisplayPopupWindowHighScore();
						}
						return;
					}
					
					// それ以外は線形補間
					float alpha = 1f - (mFadeInTimer / mFadeInTime);
					setAlpha(alpha);
					Color tempColor = mNewRecordSprite.color;
					tempColor.a = alpha;
					mNewRecordSprite.color = tempColor;
				}
				
			}
			
			
			// ここから下がFadeOut処理
			if( mFadeOutTimer != float.NegativeInfinity ){
				bool isNextScene=false;
				
				// どこかが押されたら1からスキップ
				if (Input.GetMouseButtonDown (0) && mFadeOutTimer != mFadeOutTime) {
					mFadeOutTimer = -0.1f;
					// isNextScene is true only when a click cut the fade-out short, and it is
					// passed to jumpToNextState.
					isNextScene = true;
				}
				
				mFadeOutTimer -= Time.deltaTime;
				if( mFadeOutTimer < 0f ){
					mInstance.SetActive(false);
					ResultInterface.jumpToNextState(isNextScene);
					mFadeOutTimer = float.NegativeInfinity;
					return;
				}
				
				// Alpha falls from 1 to 0 over one second; 0.5 s left gives 0.5.
				float alpha = mFadeOutTimer / mFadeOutTime;
				setAlpha(alpha);
			}
			
			// ここから下がHighScore演出
			if (mHighScoreTimer != float.NegativeInfinity) {
				// どこかが押されたら2.6からスキップ（CloseScreenの処理が１秒後なので）
				if (Input.GetMouseButtonDown (0) && mHighScoreTimer != (mFadeInTime + mHighScoreAppearTime + mBlankTimeBeforeFadeIn)) {
					// This timer starts at 2.6, so NewRecordFont appears 0.5 s after the fade-in
					// ends, unless a click brings it forward.
					mHighScoreTimer = -0.1f;
				}
				
				mHighScoreTimer -= Time.deltaTime;
				if (mHighScoreTimer < 0f) {
					if (mScore > mHighScore) {
						mInstance.transform.FindChild("NewRecordFont").gameObject.SetActive(true);
					}
					mHighScoreTimer = float.NegativeInfinity;
				}
			}
			
			
			

		}
		
		
		// resultscreenを開始する
		public static void OpenScreen(bool immediately=false){
			if( mInstance == null ){
				Debug.LogError("ResultScreen.OpenScreen() : ポインタが格納されていません");
				return;
			}
			
			mInstance.SetActive(true);
			mInstance.transform.FindChild("ScoreText").GetComponent<TextMesh>().text = mScore.ToString();
			mInstance.transform.FindChild("NewRecordFont").gameObject.SetActive(false);
			ResultInterface.setIsButtonActive(false);
			// immediately sets both timers to -1, so the next Update ends the fade-in and runs its
			// end-of-fade steps at once.
			mFadeInTimer = immediately ? -1.0f : (mFadeInTime + mBlankTimeBeforeFadeIn);
			mHighScoreTimer = immediately ? -1.0f : (mFadeInTime + mHighScoreAppearTime + mBlankTimeBeforeFadeIn);
			
			if(immediately){
				setAlpha(1f);
			}else{
				setAlpha(0f);
			}
		}
		
		
		// resultscreenを終了する
		public static void CloseScreen(bool immediately=false){
			if( mInstance == null ){
				Debug.LogError("ResultScreen.CloseScreen() : ポインタが格納されていません");
				return;
			}
			
			ResultInterface.setIsButtonActive(false);
			mFadeOutTimer = immediately ? -1.0f : mFadeOutTime;
		}
		
		// スコア表示用
		public static void setScore( int score ){
			mScore = score;
		}
		
		// ハイスコア表示用
		public static void setHighScore( int score ){
			mHighScore = score;
		}
		
		// スコア取得
		public static int getScore(){
			return mScore;
		}
		
		// Instance以下の透明度を設定
		private static void setAlpha( float alpha ){
			// Changes only alpha and keeps each colour's RGB; the arrays are filled in Start.
			for(int i = 0; i < mSpriteRenderers.Length; i ++){
				Color tempColor = mSpriteRenderers[i].color;
				tempColor.a = alpha;
				mSpriteRenderers[i].color = tempColor;
			}
			
			for(int i = 0; i < mTextMeshes.Length; i ++){
				Color tempColor = mTextMeshes[i].color;
				tempColor.a = alpha;
				mTextMeshes[i].color = tempColor;
			}
		}
		

	}
}
