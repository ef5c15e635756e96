/*
 * Turns one part of a pier about Z between a lowest and a highest angle, starting at the limit
 * that matches the parent Pier's state. UpperRotateZ and LowerRotateZ step the angle only after a
 * shared wait timer has drained. On reaching a limit they clamp to it, flip the parent Pier's
 * state and restart the wait. UpdateRotateZ instead sets the angle directly from a 0 to 1
 * fraction.
 */
using UnityEngine;

namespace quadelia
{
    public class PierParts : MonoBehaviour
    {
        public float mHighestRotateZ = 90.0f;
        public float mLowestRotateZ = 0.0f;

        public float mWaitTime = 1.0f;
        private float mWaitRealTime = 0.0f;

        public float mColliderActiveRotateZ = 20.0f;

        // Use this for initialization
        void Start()
        {
            // A parent in None state leaves the part's rotation as authored.
            switch(transform.parent.GetComponent<Pier>().state) {
            case Pier.State.Upper:
                transform.rotation = Quaternion.Euler(0.0f, transform.localEulerAngles.y, mHighestRotateZ);
                break;
            case Pier.State.Lower:
                transform.rotation = Quaternion.Euler(0.0f, transform.localEulerAngles.y, mLowestRotateZ);
                break;
            }

            mWaitRealTime = mWaitTime;
        }
        
        /// <summary>
        /// Applies a positive step toward mHighestRotateZ.
        /// </summary>
        public void UpperRotateZ(float rotate)
        {
            // Each call ticks the wait timer, so the part rests for mWaitTime of scaled time after
            // every flip before it moves again.
            if(UpdateWaitTime() == false) return;

            if(rotate <= 0.0f) return;

            if(rotate > 0) {
                // With highest 90 and current 85, a step of 10 clamps to 90 and hands the parent
                // over to Lower.
                if(transform.localEulerAngles.z + rotate >= mHighestRotateZ) {
                    transform.rotation = Quaternion.Euler(0.0f, transform.localEulerAngles.y, mHighestRotateZ);
                    transform.parent.GetComponent<Pier>().state = Pier.State.Lower;
                    mWaitRealTime = mWaitTime;
                    return;
                }
            }
            
            transform.rotation = Quaternion.Euler(0.0f, transform.localEulerAngles.y, transform.localEulerAngles.z + rotate);
        }
        
        /// <summary>
        /// Mirror of UpperRotateZ: applies a negative step toward mLowestRotateZ, and switches the
        /// parent to Upper on reaching it.
        /// </summary>
        public void LowerRotateZ(float rotate)
        {
            if(UpdateWaitTime() == false) return;

            if(rotate >= 0.0f) return;
            
            if(rotate < 0) {
                if(transform.localEulerAngles.z + rotate <= mLowestRotateZ) {
                    transform.rotation = Quaternion.Euler(0.0f, transform.localEulerAngles.y, mLowestRotateZ);
                    transform.parent.GetComponent<Pier>().state = Pier.State.Upper;
                    mWaitRealTime = mWaitTime;
                    return;
                }
            }
            
            transform.rotation = Quaternion.Euler(0.0f, transform.localEulerAngles.y, transform.localEulerAngles.z + rotate);
        }

        /// <summary>
        /// Counts mWaitRealTime down by scaled time, clamps it at zero, and reports true once it is
        /// empty.
        /// </summary>
        public bool UpdateWaitTime()
        {
            if(mWaitRealTime == 0.0f) return true;

            mWaitRealTime -= Time.deltaTime * GameTimer.getTimeScale();
            if(mWaitRealTime < 0.0f) {
                mWaitRealTime = 0.0f;
            }

            return (mWaitRealTime <= 0.0f) ? true : false;
        }

        public void UpdateRotateZ(float t)
        {
            // Scales the range by t from mLowestRotateZ, e.g. 10 to 90 and t 0.5 give 50 degrees.
            float z = mLowestRotateZ + (mHighestRotateZ - mLowestRotateZ) * t;
            Debug.Log (t);
            transform.rotation = Quaternion.Euler(0.0f, transform.localEulerAngles.y, z);
        }
    }
}
