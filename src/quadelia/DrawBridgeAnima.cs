using UnityEngine;

namespace quadelia
{
	public class DrawBridgeAnima : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
		
		public void SetAnimationTime (float t)
		{
			// A normalized time of exactly 1 is sent as 0.999, so the final frame shows instead of
			// the clip wrapping to its start.
			gameObject.GetComponent<Animator> ().
				Play ("DrawBridge", 0, (t == 1.0f) ? 0.999f : t);
		}
	}
}
