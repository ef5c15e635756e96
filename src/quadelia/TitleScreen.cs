/*
 * Runs the title screen with the same static timer pattern as ResultScreen. Start caches the
 * renderers and the touch-to-start Animation, then opens the title with a fade. Open and Close
 * stop that animation, and it only starts again when the fade-in finishes, which also enables the
 * buttons. The fade-out ends by hiding the screen and calling TitleInterface.jumpToNextState.
 */
using UnityEngine;

namespace quadelia
{
	public class TitleScreen : MonoBehaviour {
		
		private const float mFadeInTime = 2f;
		private const float mFadeOutTime = 1f;
		
		private static float mFadeInTimer = float.NegativeInfinity;
		private static float mFadeOutTimer = float.NegativeInfinity;
		
		private static GameObject mInstance;
		private static SpriteRenderer[] mSpriteRenderers = null;
		
		// Startボタンの対策（Animationを見えないようにスケール0にしているため、alpha値が取れない）
		private static SpriteRenderer mStartButtonRenderer;
		private static Animation mTouchToStartAnimation;
		
		
		// Use this for initialization
		void Start () {
			if (mInstance == null) {
				mInstance = transform.FindChild ("Screen").gameObject;
			}
			
			// 子以下を有効にすることで確実にTitleScene以下のコンポーネントを取得できるように
			mInstance.SetActive (true);
			mSpriteRenderers = GetComponentsInChildren<SpriteRenderer>();
			mStartButtonRenderer = transform.FindChild("Screen").FindChild("StartButton").GetComponent<SpriteRenderer>();
			mTouchToStartAnimation = transform.FindChild("Screen").FindChild("StartButton").FindChild("TouchToStart").animation;
			mInstance.SetActive (false);
			
			// Starts the fade-in as soon as the scene loads.
			OpenTitleScreen(false);
		}
		
		// Update is called once per frame
		void Update () {

			// ここから下がFadeIn処理
			if( mFadeInTimer != float.NegativeInfinity ){
				// どこかが押されたら2からスキップ（CloseScreenの処理が１秒後なので）
				if (Input.GetMouseButtonDown (0) && mFadeInTimer != mFadeInTime) {
					// Forcing -0.1 ends the fade this frame; a click is ignored on a frame when
					// the timer is still exactly 2.
					mFadeInTimer = -0.1f;
				}
				
				mFadeInTimer -= Time.deltaTime;
				if( mFadeInTimer < 0f ){
					TitleInterface.setIsButtonActive(true);
					setAlpha(1f);
					// Queues the clip whose name matches the Animation component's name.
					mTouchToStartAnimation.PlayQueued(mTouchToStartAnimation.name);
					mFadeInTimer = float.NegativeInfinity;
					return;
				}
				
				// 1種類の値に使う場合、論理の効率化を図るためにMinMaxを使って線形補間を計算する
				float alpha = Mathf.Min(2f-(mFadeInTimer/mFadeOutTime),1f);
				setAlpha(alpha);
				
				// Startボタンの方は少し遅れてからフェード始める
				alpha = Mathf.Max(0f, 1f-(mFadeInTimer/mFadeOutTime));
				// Written after setAlpha so the start button keeps its delayed alpha, max(0, 1 -
				// t), which reaches 0.5 at 0.5 s left.
				Color tempColor = mStartButtonRenderer.color;
				tempColor.a = alpha;
				mStartButtonRenderer.color = tempColor;
				
			}
			
			
			// ここから下がFadeOut処理
			if( mFadeOutTimer != float.NegativeInfinity ){
				bool isNextScene=false;
				
				// どこかが押されたら1からスキップ
				if (Input.GetMouseButtonDown (0) && mFadeOutTimer != mFadeOutTime) {
					mFadeOutTimer = -0.1f;
					isNextScene = true;
				}
				
				mFadeOutTimer -= Time.deltaTime;
				if( mFadeOutTimer < 0f ){
					mInstance.SetActive(false);
					TitleInterface.jumpToNextState(isNextScene);
					mFadeOutTimer = float.NegativeInfinity;
					return;
				}
				
				// Alpha falls linearly from 1 to 0 over mFadeOutTime.
				float alpha = mFadeOutTimer / mFadeOutTime;
				setAlpha(alpha);
				
			}
			
		}
		
		
		
		
		// TitleScreenを開始する
		public static void OpenTitleScreen(bool immediately=false){
			if( mInstance == null ){
				Debug.LogError("TitleScreen.OpenTitleScreen() : ポインタが格納されていません");
				return;
			}

			mInstance.SetActive(true);
			TitleInterface.setIsButtonActive(false);
			mTouchToStartAnimation.Stop();
			mFadeInTimer = immediately ? -1.0f : mFadeInTime;
			
			if(immediately){
				setAlpha(1f);
			}else{
				setAlpha(0f);
			}
		}
		
		// TitleScreenを終了する
		public static void CloseTitleScreen(bool immediately=false){
			if( mInstance == null ){
				Debug.LogError("TitleScreen.CloseTitleScreen() : ポインタが格納されていません");
				return;
			}
			
			TitleInterface.setIsButtonActive(false);
			mTouchToStartAnimation.Stop();
			mFadeOutTimer = immediately ? -1.0f : mFadeOutTime;
		}
		
		
		// Instance以下の透明度を設定
		private static void setAlpha( float alpha ){
			for(int i = 0; i < mSpriteRenderers.Length; i ++){
				Color tempColor = mSpriteRenderers[i].color;
				tempColor.a = alpha;
				mSpriteRenderers[i].color = tempColor;
			}
		}
	}
}
