/*
 * Holds the middle layer's static scroll velocity, remembers the inspector value so reset can
 * restore it, and passes every change on to the far layer.
 */
using UnityEngine;

namespace quadelia
{
	public class BackGroundMiddle : MonoBehaviour {
		private static bool ScrollSpeedChanged;
		
		public static Vector3 ScrollSpeed;
		public Vector3 ScrollSpeedEdit = new Vector3(1,0,0);
		private static Vector3 mDefaultScrollSpeed = Vector3.zero;
		// Use this for initialization
		void Start () {
			ScrollSpeedChanged = false;
			mDefaultScrollSpeed = ScrollSpeedEdit;
			ScrollSpeed = ScrollSpeedEdit * GameManager.BaseSpeed;
		}
		
		// Update is called once per frame
		void Update () {
			
		}
		
		public static void setScrollSpeed(Vector3 speed){
			ScrollSpeed = speed * GameManager.BaseSpeed;
			ScrollSpeedChanged = true;
			
			// The far layer gets -0.03 times the unscaled speed and scales it itself, so (1,0,0)
			// makes it scroll at (-0.03,0,0) times BaseSpeed.
			BackGroundFar.setScrollSpeed(-0.03f * speed);
		}
		
		public static void reset(){
			setScrollSpeed(mDefaultScrollSpeed);
		}
	}
}
