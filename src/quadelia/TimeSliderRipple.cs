/*
 * Wraps the ripple Animator: playSound plays the bell sound at this object's position, and reset
 * fires the "Reset" trigger unless layer 0 is already in TimeSliderWait.
 */
using UnityEngine;

namespace quadelia
{
	public class TimeSliderRipple : MonoBehaviour
	{
		Animator mAnimator;
		void Start ()
		{
			mAnimator = transform.GetComponent<Animator>();
		}

		public void playSound()
		{
			Sound.SE.playSE("foley_prop_clock_bell_w_a_01", transform.position);
		}

		/// <summary>
		/// TimeSlilerRippleをデフォルトに戻す。
		/// アニメーションが途中のときはすぐにやめる。
		/// </summary>
		public void reset()
		{
			// Skipping the trigger when already waiting means no Reset trigger stays set for a
			// later transition to consume.
			if(!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("TimeSliderWait"))
			{
				mAnimator.SetTrigger("Reset");
			}
		}
	}

}
