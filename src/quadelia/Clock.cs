/*
 * Rings a clock once the player gets close, then scares away a set of crows. Until the x distance
 * from the player, as reported by MainCameraManager, falls below ActiveRange minus the camera's
 * PlayerPositionX, it returns early with its Animator disabled. Then it enables the Animator. When
 * the Animator first reaches the ClockIdle state, it spawns a ring effect at CenterPosition and
 * calls setAway on every cached Crow, one time only. Once the clock falls behind the left
 * threshold, the Animator is switched off again. Gizmos show the activation distance in the
 * editor.
 */
using UnityEngine;

namespace quadelia{
	public class Clock : MonoBehaviour {

		private Animator mAnimator;
		[SerializeField]
		private float ActiveRange = 1.1f;
		[SerializeField]
		private GameObject[] TargetCrows;
		private Crow[] mCrows;
		private int length;
		private bool isRang = false;
		
		[SerializeField]
		private Vector3 CenterPosition;

		private bool isActive = false;
		
		void Start () {
			mAnimator = transform.GetComponent<Animator>();
			mAnimator.enabled = false;

			length = TargetCrows.Length;
			mCrows = new Crow[length];
			for( int i = 0; i < length; i++ ){
				// Each TargetCrows object is expected to carry a Crow component. The ring step
				// uses these cached references instead of looking them up again.
				mCrows[i] = TargetCrows[i].transform.GetComponent<Crow>();
			}
		}
		void Update () {

			if( isActive == false ){
				if( Singleton<MainCameraManager>.Instance.GetDistanceXFromPlayer( transform.position ) < ActiveRange - Singleton<MainCameraManager>.Instance.PlayerPositionX ){
					isActive = true;
					mAnimator.enabled = true;
				}else{
					return;
				}
			}

			// アクティブ州かつ、画面外に出たら停止して終了
			if ( isActive == true && Singleton<MainCameraManager>.Instance.GetDistanceXFromPlayer( transform.position ) < -Singleton<MainCameraManager>.Instance.PlayerPositionX - 0.1f ) {
				// isActive stays true after this, so every later frame repeats this check and
				// returns here.
				mAnimator.enabled = false;
				return;
			}
			
			if (isRang == false) {
				// isRang keeps the effect and the setAway calls to a single ring, even if the
				// Animator returns to ClockIdle later.
				if (mAnimator.GetCurrentAnimatorStateInfo (0).IsName ("ClockIdle")) {
					isRang = true;
					Singleton<FXPool>.Instance.GenerateClockRangFX( transform.position + CenterPosition );
					for( int i = 0; i < length; i++ ){
						mCrows[i].setAway();
					}
				}
			}
		}

		private void OnDrawGizmos(){
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere( transform.position + CenterPosition, 0.2f );

			if( isActive ){
				return;
			}

			Gizmos.color = Color.white;
			Vector3 endPos = transform.position + CenterPosition;
			// The white line reaches ActiveRange screen widths to the left of the center. The
			// 6-unit vertical tick at its end marks the trigger x.
			endPos.x -= ActiveRange * MainCameraManager.WORLD_WIDTH;
			Gizmos.DrawLine( transform.position + CenterPosition, endPos );
			Gizmos.DrawLine( endPos + Vector3.up * 3, endPos + Vector3.down * 3 );
		}
	}
}
