/*
 * Plays a hit sound the first time the player's layer touches this water-wheel wing.
 */
using UnityEngine;

namespace quadelia
{
    public class WaterwheelParts : MonoBehaviour
    {
        /// <summary>
        /// Shared across wings; -1 means the layer has not been looked up yet.
        /// </summary>
        private static int mLayerPlayer = -1;

        private bool mIsPlayedHitSound;

        // Use this for initialization
        void Start()
        {
            if (mLayerPlayer < 0)
            {
                mLayerPlayer = LayerManager.I.getLayerIndex("Player");
            }
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.gameObject.layer == mLayerPlayer && !mIsPlayedHitSound) 
            {
                //効果音再生
                Sound.SE.playSE("impact_hit_m_spear_w_a_01", this.transform.position);
                // Never cleared, so each wing sounds only once.
                mIsPlayedHitSound = true;
            }
        }
    }
}
