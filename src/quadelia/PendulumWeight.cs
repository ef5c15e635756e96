/*
 * Plays a hit sound the first time the player touches this weight; the static layer index is
 * looked up once and shared.
 */
using UnityEngine;

namespace quadelia
{
	public class PendulumWeight : MonoBehaviour
	{
		private bool mIsPlayedHitSound = false;
		
		private static int mLayerPlayer = -1;
		
		// Use this for initialization
		void Start ()
		{
			if (mLayerPlayer < 0)
				mLayerPlayer = LayerManager.I.getLayerIndex ("Player");
		}
		
		private void OnTriggerEnter2D (Collider2D col)
		{
			if (col.gameObject.layer == mLayerPlayer) {
				if (mIsPlayedHitSound == false) {
					Sound.SE.playSE ("impact_hit_m_pendulum_w_a_01", transform.position);
					mIsPlayedHitSound = true;
				}
			}
		}
	}
}
