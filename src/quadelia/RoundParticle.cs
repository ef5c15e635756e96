/*
 * Sets each moving particle's rotation to face its velocity, plus a shared offset and a curve over
 * its life. The offset then advances by ConstantAdditiveRotation per second and is wrapped into
 * 0..360.
 */
using UnityEngine;

namespace quadelia{
	// パーティクルを回転定義
	public class RoundParticle : MonoBehaviour {
		
		private ParticleSystem pSystem;

		[HideInInspector]
		public float ConstantAdditiveRotation;		// 毎秒いくつ回すか

		[HideInInspector]
		public AnimationCurve CurveAdditiveRotation;

		[HideInInspector]
		public float ParticleRotation = 90;
		
		void Start () {
			pSystem = gameObject.GetComponent<ParticleSystem>();
		}
		
		void Update () {
			ParticleSystem.Particle[] tmpParticle = new ParticleSystem.Particle[pSystem.particleCount];
			int num = pSystem.GetParticles(tmpParticle);
			for(int i = 0; i < num; i++) {

				// 脚本上rotationは使われず、velocityから算出している
				// だからvelocityが(0,0,0)だと回転しない
				if( tmpParticle[i].velocity == Vector3.zero )
				{
					continue;
				}
				// Y is negated so the angle follows screen orientation, and the curve input runs from
				// 0 to 1 over the particle's life.
				tmpParticle[i].rotation = Mathf.Rad2Deg * Mathf.Atan2( -tmpParticle[i].velocity.y, tmpParticle[i].velocity.x ) + ParticleRotation + CurveAdditiveRotation.Evaluate( 1f - tmpParticle[i].lifetime / tmpParticle[i].startLifetime );
			}
			// Writes back through the particleSystem property, the same ParticleSystem component
			// that pSystem holds.
			particleSystem.SetParticles(tmpParticle, num);

			ParticleRotation += ConstantAdditiveRotation * Time.deltaTime;
			// Example: 370 wraps to 10, and -30 wraps to 330. The while loops also handle steps of
			// more than a full turn.
			while (ParticleRotation < 0) {
				ParticleRotation += 360;
			}
			while (ParticleRotation > 360) {
				ParticleRotation -= 360;
			}
		}
	}
}
