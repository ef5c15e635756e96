/*
 * Mirrors submit.FrameSkipManager's frame-skip flag into Pauser, acting only when the flag
 * changes, which m_IsFSPause tracks starting from false.
 */
using UnityEngine;

namespace quadelia
{
	public class sub_FrameSkipPause : MonoBehaviour
	{
		public PauseButton	m_PauseButton;

		private bool m_IsFSPause;
		
		// Use this for initialization
		void Start (){
		    // 初期化
			m_IsFSPause = false;

			// ポーズボタンが見つけられなかった場合エラー表示
			if ( !m_PauseButton ){
				Debug.LogError ( "Pause Button Missing!" );
			}
		}
		
		// Update is called once per frame
		void Update (){
		    // ポーズ状態が変更されていない場合は処理を抜ける
            if ( submit.FrameSkipManager.Instance.isFrameSkip == m_IsFSPause ){
                return;
            }
			// 状態を更新
			m_IsFSPause = submit.FrameSkipManager.Instance.isFrameSkip;

			// ポーズ状態をセット
			if ( m_IsFSPause ){
				// Both branches act only when the pause button reports no pause of its own, so a
				// frame-skip never pauses or resumes over it.
				if ( !m_PauseButton.getIsPause ()){
					Pauser.Pause ();
				}
			}else{
				if ( !m_PauseButton.getIsPause ()){
					Pauser.Resume ();
				}
			}
		}
	}
}
