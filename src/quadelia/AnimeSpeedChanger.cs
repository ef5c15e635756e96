/*
 * Keeps a static list of live instances, joined in Start and left in OnDestroy, so setSpeed can
 * set the Animator speed on every registered object at once; objects whose Start has not run yet
 * are not reached.
 */
using UnityEngine;
using System.Collections.Generic;

namespace quadelia
{
	public class AnimeSpeedChanger : MonoBehaviour {
		private static List<AnimeSpeedChanger> mTargets = new List<AnimeSpeedChanger>();
		
		// Use this for initialization
		protected void Start () {
			mTargets.Add(this);
		}
		
		protected void OnDestroy(){
			mTargets.Remove(this);
		}
		
		protected void onSetSpeed(float speed){
			Animator animator = GetComponent<Animator>();
			animator.speed = speed;
		}
		
		public static void setSpeed(float speed){
			foreach(AnimeSpeedChanger target in mTargets)
			{
				target.onSetSpeed(speed);
			}
		}
	}
}
