/*
 * Animates a drawbridge pier through alternating Upper and Lower phases. Each phase first waits,
 * then drains a rotate timer scaled by GameTimer and passes a 0 to 1 animation time to the
 * parent's DrawBridgeAnima. When a rotate timer runs out, the pier switches phase, arms the other
 * phase's wait and rotate timers, and plays a landing sound. Movement sounds play on each new
 * quarter of the animation, and only while the pier is not far left of the view.
 */
using UnityEngine;

namespace quadelia
{
    public class Pier : MonoBehaviour
    {
        public enum State : int
        {
            None = 0,
            Upper,
            Lower,
        };

        /// <summary>
        /// Number of equal slices of the animation, each of which can trigger one movement sound.
        /// </summary>
        private const int mPlaySoundNum = 4;

        public Pier.State mState = Pier.State.None;

        /// <summary>
        /// When set, the pier stays frozen while it is in the right fifth of the viewport or
        /// beyond.
        /// </summary>
        public bool mIsCameraOutUpdate = false;

        public float mUpperRotateTime = 1.0f;
        public float mLowerRotateTime = 1.0f;

        private float mUpperRealTime = 0.0f;
        private float mLowerRealTime = 0.0f;

        public float mUpperWaitTime = 5.0f;
        public float mLowerWaitTime = 5.0f;

        private float mUpperWaitRealTime = 0.0f;
        private float mLowerWaitRealTime = 0.0f;
        /// <summary>
        /// Last value sent to DrawBridgeAnima, kept for the next frame's sound check.
        /// </summary>
        private float mAnimationTime = 0.0f;

        // Use this for initialization
        void Start()
        {
            // Primes only the starting phase's rotate timer. The wait timers start at zero, so the
            // first movement begins at once.
            switch(mState) {
            case Pier.State.Upper:
                mUpperRealTime = mUpperRotateTime;
                break;
            case Pier.State.Lower:
                mLowerRealTime = mLowerRotateTime;
                break;
            }
        }
        
        // Update is called once per frame
        void Update()
        {
            // Viewport x above 0.8 means the pier is near or past the right edge.
            if(mIsCameraOutUpdate) {
                float posx = Camera.main.WorldToViewportPoint(transform.position).x;
                if(posx > 0.8f) return;
            }

            switch(mState) {
            case Pier.State.Upper:
                if(UpdateUpperWaitTime()) {
                    // The sound check uses the previous frame's animation time, because it runs
                    // before the timer is updated.
                    playMoveSound(mAnimationTime);
                    UpdateUpperTime();
                    // Upper runs the animation from 1 down to 0. A rotate time of 2 with 0.5 left
                    // gives 0.25.
                    mAnimationTime = (mUpperRotateTime / mUpperRotateTime) * (mUpperRealTime / mUpperRotateTime);

                    transform.parent.GetComponent<DrawBridgeAnima>().SetAnimationTime(mAnimationTime);
                }
                break;
            case Pier.State.Lower:
                if(UpdateLowerWaitTime()) {
                    playMoveSound(mAnimationTime);
                    UpdateLowerTime();
                    // Lower runs the animation from 0 up to 1. A rotate time of 2 with 0.5 left
                    // gives 0.75.
                    mAnimationTime = 1.0f - (mLowerRotateTime / mLowerRotateTime) * (mLowerRealTime / mLowerRotateTime);
                    transform.parent.GetComponent<DrawBridgeAnima>().SetAnimationTime(mAnimationTime);
                }
                break;
            }
        }

        public bool UpdateUpperTime()
        {
            // A timer already at zero reports that it is finished and is not ticked again.
            if(mUpperRealTime == 0.0f) return true;
            
            mUpperRealTime -= Time.deltaTime * GameTimer.getTimeScale();
            // Overshooting below zero ends the phase: it hands control to Lower with full rotate
            // and wait timers.
            if(mUpperRealTime < 0.0f) {
                mUpperRealTime = 0.0f;
                mLowerRealTime = mLowerRotateTime;
                mState = Pier.State.Lower;
                mLowerWaitRealTime = mLowerWaitTime;

                playLandSound();
            }

            return (mUpperRealTime <= 0.0f) ? true : false;
        }
        
        public bool UpdateLowerTime()
        {
            if(mLowerRealTime == 0.0f) return true;
            
            mLowerRealTime -= Time.deltaTime * GameTimer.getTimeScale();
            if(mLowerRealTime < 0.0f) {
                mLowerRealTime = 0.0f;
                mUpperRealTime = mUpperRotateTime;
                mState = Pier.State.Upper;
                mUpperWaitRealTime = mUpperWaitTime;

                playLandSound();
            }

            return (mLowerRealTime <= 0.0f) ? true : false;
        }

        /// <summary>
        /// Same countdown pattern as the rotate timers, but it only gates movement and never
        /// changes state.
        /// </summary>
        public bool UpdateUpperWaitTime()
        {
            if(mUpperWaitRealTime == 0.0f) return true;
            
            mUpperWaitRealTime -= Time.deltaTime * GameTimer.getTimeScale();
            if(mUpperWaitRealTime < 0.0f) {
                mUpperWaitRealTime = 0.0f;
            }
            
            return (mUpperWaitRealTime <= 0.0f) ? true : false;
        }
        
        public bool UpdateLowerWaitTime()
        {
            if(mLowerWaitRealTime == 0.0f) return true;
            
            mLowerWaitRealTime -= Time.deltaTime * GameTimer.getTimeScale();
            if(mLowerWaitRealTime < 0.0f) {
                mLowerWaitRealTime = 0.0f;
            }
            
            return (mLowerWaitRealTime <= 0.0f) ? true : false;
        }

        private void playMoveSound(float animeTime)
        {
            // Maps the animation time to a quarter index. For example, 0.3 gives 1 and 0.8 gives
            // 3; a change of index sounds once.
            int num = Mathf.FloorToInt(animeTime * mPlaySoundNum);
            if(mLastPlaySoundPos != num) {
                // Index 4 occurs only at exactly 1.0 and stays silent.
                if(num != mPlaySoundNum ) {
                    float posx = Camera.main.WorldToViewportPoint(this.transform.position).x;
                    if(posx > -0.05f) {
                        Sound.SE.playSE("foley_prop_bridge_w_a_01", this.transform.position);
                    }
                }
                mLastPlaySoundPos = num;
            }
        }

        private void playLandSound()
        {
            float posx = Camera.main.WorldToViewportPoint(this.transform.position).x;
            if(posx > -0.05f) {
                Sound.SE.playSE("foley_prop_bridge_w_b_01", this.transform.position);
            }
            // Resetting to -1 makes the next movement's first reading count as a change.
            mLastPlaySoundPos = -1;
        }

        public Pier.State state {
            get{ return mState; }
            set{ mState = value; }
        }

        /// <summary>
        /// Last quarter index handled by playMoveSound; -1 means none.
        /// </summary>
        private int mLastPlaySoundPos = -1;
    }
}
