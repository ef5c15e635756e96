using UnityEngine;

namespace quadelia
{
	public class Pendulum : MonoBehaviour
	{
		/* angle for left&right limit */
		[SerializeField]
		private float
			AngleLimit = 45.0f;
	
		/* time to move from the dead-center to another end and return */
		[SerializeField]
		private float
			CycleTime = 1.0f;
		
		/* Timer */
		private float
			mTimer = 0.0f;
		
		private Transform mWeightTransform = null;

		// Use this for initialization
		void Start ()
		{
			mWeightTransform = transform.FindChild ("Weight");
			// The weight gets its hit sound behaviour at runtime; it needs a child named Weight.
			mWeightTransform.gameObject.AddComponent<PendulumWeight> ();
		}
		
		// Update is called once per frame
		void Update ()
		{
			float beforeTimer = mTimer;
			
			/* advance timer */
			mTimer += Time.deltaTime * GameTimer.getTimeScale ();
			
			// The sound check runs before the wrap so it sees the crossing of CycleTime.
			manageSound (beforeTimer, mTimer);
			
			/* reset timer */
			if (mTimer >= CycleTime) {
				mTimer -= CycleTime;
			}
			
			/* direct the pendulum */
			transform.eulerAngles = new Vector3 (0, 0, Mathf.Cos (Mathf.PI * (mTimer / (CycleTime * 0.5f))) * AngleLimit);
		}
		
		private void manageSound (float befTime, float aftTime)
		{
			// Each sound plays once per crossing, at the two swing ends, if roughly on screen.
			if (befTime < CycleTime * 0.5f && aftTime >= CycleTime * 0.5f) {
				
				float viewportPosX = Camera.main.WorldToViewportPoint (transform.position).x;
				if (viewportPosX < 1.3f && viewportPosX > -0.3f) {
					Sound.SE.playSE ("foley_prop_pendulum_w_a_01", mWeightTransform.position);
				}
			}
			
			if (befTime < CycleTime && aftTime >= CycleTime) {
				
				float viewportPosX = Camera.main.WorldToViewportPoint (transform.position).x;
				if (viewportPosX < 1.3f && viewportPosX > -0.3f) {
					Sound.SE.playSE ("foley_prop_pendulum_w_b_01", mWeightTransform.position);
				}
			}
		}
	}
	
}
