/*
 * Stores the far background's scroll velocity in a static field, scaled by GameManager.BaseSpeed
 * whether it comes from the inspector in Start or from setScrollSpeed.
 */
using UnityEngine;

namespace quadelia
{
	public class BackGroundFar : MonoBehaviour {
		private static bool ScrollSpeedChanged;
		
		public static Vector3 ScrollSpeed;
		public Vector3 ScrollSpeedEdit = new Vector3(1,0,0);
		// Use this for initialization
		void Start () {
			ScrollSpeedChanged = false;
			ScrollSpeed = ScrollSpeedEdit * GameManager.BaseSpeed;
		}
		
		// Update is called once per frame
		void Update () {
			
		}
		
		public static void setScrollSpeed(Vector3 speed){
			ScrollSpeed = speed * GameManager.BaseSpeed;
			ScrollSpeedChanged = true;
		}
	}
}
