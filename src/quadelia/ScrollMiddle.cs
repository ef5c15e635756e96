/*
 * Moves the transform by BackGroundMiddle.ScrollSpeed each frame, using unscaled deltaTime.
 */
using UnityEngine;

namespace quadelia{
	public class ScrollMiddle : MonoBehaviour {

		void Start () {
	    }
	    
	    void Update () {
		    transform.position += BackGroundMiddle.ScrollSpeed * Time.deltaTime;
	    }
	}
}
