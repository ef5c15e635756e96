/*
 * Fades the sound effect named after this GameObject out over 3 s when the game enters the Result
 * state. It fades the sound back in over 1 s once the game leaves that state. Two flags make sure
 * each fade is requested only once per change of state.
 */
using UnityEngine;

namespace quadelia
{
	public class FadeSound : MonoBehaviour {
		
		// フェードアウトやフェードインの速さを決定します
		// 3ならば3秒でフェードアウト/インになる
		private const float	FadeOutTime = 3f;
		private const float	FadeInTime = 1f;
		
		// フェードアウト、インに必要なフラグたち
		private bool	mIsFadeOut;
		private bool	mIsFadeIn;
		
		
		// Use this for initialization
		void Start () {
			// インスタンスが複数あったら削除し、処理を抜ける
			// シングルトン化できるクラスがなかった対策
			if(transform.parent.GetComponent<FadeSound>() != null){
				// Removes only this component, not the GameObject, when the parent already carries
				// a FadeSound.
				Destroy(this);
				return;
			}
			mIsFadeOut = false;
			// Starting with fade-in marked done means no fade-in is requested at startup.
			mIsFadeIn = true;
		}
		
		// Update is called once per frame
		// ステートによって処理を分けている
		void Update () {
			// The state is read every frame, but the flags make each branch run only on the first
			// frame after a change.
			if(GameManager.getGameState() == GameManager.State.Result && !mIsFadeOut){
				Sound.SE.fadeOutPrepare(name,
					Sound.SE.getVolume(name),
					0.0f,
					FadeOutTime,
					true);
				mIsFadeIn = false;
				mIsFadeOut = true;
			}
			else if(GameManager.getGameState() != GameManager.State.Result && !mIsFadeIn){
				Sound.SE.initVolume(name);
				Sound.SE.fadeInPrepare(name,
					0.0f,
					Sound.SE.getVolume(name),
					FadeInTime);
				mIsFadeIn = true;
				mIsFadeOut = false;
			}
		}
	}
}
