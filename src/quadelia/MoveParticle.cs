/*
 * Moves the GameObject by a velocity read from three curves. Each curve is sampled at the playback
 * progress of the ParticleSystem on the same object, then scaled by deltaTime and the game time
 * scale.
 */
using UnityEngine;

namespace quadelia{
	public class MoveParticle : MonoBehaviour {

		private ParticleSystem pSystem;

		public AnimationCurve CurveAdditiveX;
		public AnimationCurve CurveAdditiveY;
		public AnimationCurve CurveAdditiveZ;

		void Start () {
			pSystem = gameObject.GetComponent<ParticleSystem>();
		}

		void Update () {
			// 等加速度
			// 実際は等速＋P速
			Vector3 pos = transform.position;
			float dt = Time.deltaTime;
			float gameSpeed = GameTimer.getTimeScale();
			// time/duration runs from 0 to 1 over one loop. Example: a duration of 2 and a time of
			// 0.5 sample the curves at 0.25.
			pos.x += CurveAdditiveX.Evaluate (pSystem.time / pSystem.duration) * dt * gameSpeed;
			pos.y += CurveAdditiveY.Evaluate (pSystem.time / pSystem.duration) * dt * gameSpeed;
			pos.z += CurveAdditiveZ.Evaluate (pSystem.time / pSystem.duration) * dt * gameSpeed;
			transform.position = pos;
		}
	}
}
