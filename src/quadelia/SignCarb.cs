using UnityEngine;

namespace quadelia{
	public class SignCarb : MonoBehaviour {
		public float Frequency = 2;
		public float Amplitude = 3;
		
		private float mTimer;
		private float mLastYDiff;

		private float mFrequencyInv;

		void Start () {
			mTimer = 0;
			mLastYDiff = 0;
			// If Frequency is zero, the inverse becomes infinite.
			mFrequencyInv = 1.0f / Frequency;
		}
		
		void Update () {
			mTimer += Time.deltaTime * GameTimer.getTimeScale();
			if (mTimer >= Frequency) {
				mTimer -= Frequency;
			}
			
			// 0～2πの時刻を渡している
			float diffY = Amplitude * Mathf.Sin (mTimer * mFrequencyInv * 2 * Mathf.PI);
			
			// Only the change from the last frame is applied, so the bob stays around the starting
			// y with its Amplitude.
			transform.position += new Vector3(0, diffY - mLastYDiff, 0);
			
			
			mLastYDiff = diffY;
		}
	}
}
