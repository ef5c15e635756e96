/*
 * Moves the object at MoveSpeed, scaled by the game time scale, and wraps it 12 units back up once
 * it passes y = -6, looping endlessly.
 */
using UnityEngine;

namespace quadelia{
	public class FallObjectKari : MonoBehaviour {
		
		public Vector3 MoveSpeed = new Vector3( 0, -2, 0 );

		void Start () {
		}
		
		void Update () {
			transform.position += MoveSpeed * Time.deltaTime * GameTimer.getTimeScale();
			if( transform.position.y < -6.0f ){
				transform.position += new Vector3( 0, 12.0f, 0 );
			}
		}
	}
}
