/*
 * Manages a pooled effect each frame. It counts a timer, scaled by the game time scale unless
 * isAffectedGameSpeed is off, and matches the playback speed to that scale. It returns the object
 * to FXPool once the system stops or the timer passes LimitTime. Optionally it shifts the emitter,
 * the live particles, or both, by BackGroundMiddle.ScrollSpeed so the effect moves with the middle
 * background.
 */
using UnityEngine;

namespace quadelia{
	// このスクリプトがアタッチされているパーティクルのスクロールの処理を行います
	// パーティクルがスクロール画面内であれば再生終了時に自動で消滅します
	// すごく単純にふり分け
	public class ParticleMonitor : MonoBehaviour {

		private ParticleSystem pSystem;
		
		private float mTimer;

		[SerializeField]
		private float LimitTime = 1f;

		[SerializeField]
		private bool isEmitterScroll = true;

		[SerializeField]
		private bool isParticleScroll = false;

		[SerializeField]
		private bool isAffectedGameSpeed = true;	// ゲーム速度を影響されるか
		[SerializeField]
		private string SortingLayerName = "ParticleFX";
		
		[SerializeField]
		private bool isPoolingObject = true;
		
		void Start () {
			
			pSystem = gameObject.GetComponent<ParticleSystem>();
			// The sorting layer is set only once here, not again when the object comes back from
			// the pool.
			pSystem.renderer.sortingLayerName = SortingLayerName; 
		}

		void Update(){
			
			if (isAffectedGameSpeed == true) {
				mTimer += Time.deltaTime * GameTimer.getTimeScale();
			} else {
				mTimer += Time.deltaTime;
			}
			
			if (isAffectedGameSpeed == true) {
				pSystem.playbackSpeed = GameTimer.getTimeScale();
			}
			
			if(isPoolingObject) {
				if (pSystem.isPlaying == false || mTimer > LimitTime) {
					// The timer is cleared before pooling, so a reused object starts its LimitTime
					// count from zero.
					mTimer = 0f;
					Singleton<FXPool>.Instance.PoolObject( gameObject );
				}
			}
			
			if (isEmitterScroll == true) {
				// Scrolling uses unscaled deltaTime, whatever isAffectedGameSpeed says.
				transform.position += BackGroundMiddle.ScrollSpeed * Time.deltaTime;
			}
			
			if (isParticleScroll == true) {
				// The buffer is sized to the current particle count every frame, and only the num
				// particles filled are written back.
				ParticleSystem.Particle[] tmpParticle = new ParticleSystem.Particle[pSystem.particleCount];
				int num = pSystem.GetParticles(tmpParticle);
				for(int i = 0; i < num; i++) {
					float rotation = tmpParticle[i].rotation;
					tmpParticle[i].rotation = 0;
					tmpParticle[i].position += BackGroundMiddle.ScrollSpeed * Time.deltaTime;
					// Each particle ends with its original rotation; only its position changes.
					tmpParticle[i].rotation = rotation;
				}
				particleSystem.SetParticles(tmpParticle, num);
			}
		}
	}
}
