/*
 * Spins a water wheel about Z at a rate scaled by GameTimer and plays a creak each time it enters
 * a new 30 degree sector. Before a new creak starts, a previous one that may still be playing is
 * faded out. Start attaches WaterwheelParts to every "wing" child under "Parts".
 */
using UnityEngine;

namespace quadelia
{
    public class Waterwheel : MonoBehaviour
    {
        private const float mPlaySoundAngle = 30.0f;
        private const float mPlaySoundAngleInv = 1.0f / mPlaySoundAngle;

        public float mAddRotateRate = 1.0f;

        /// <summary>
        /// Sector index of the last creak check; -1 makes the first frame count as new.
        /// </summary>
        private int mLastPlayedSoundIndex = -1;
        private int mLastPlayedSoundNumber;
        /// <summary>
        /// Handle returned by playSE; only values above zero are faded.
        /// </summary>
        private int mLastPlayedSoundHandle = -1;
        /// <summary>
        /// Remaining time of the last creak, counted in unscaled time.
        /// </summary>
        private float mLastPlayerSoundTimer = 0.0f;

        /// <summary>
        /// Static with a -1 sentinel, so the sound length is queried only by the first wheel to
        /// start.
        /// </summary>
        private static float mSoundLength = -1.0f;

        // Use this for initialization
        void Start()
        {
            //一番始めに通るときに、SoundLengthなどを取得しておく
            if (mSoundLength < 0)
            {
                mSoundLength = Sound.SE.getSoundLength("foley_prop_wheel_w_a_01");
            }
            Transform parts = transform.FindChild("Parts");
            for (int i = 0; i < parts.childCount; ++i)
            {
                GameObject child = parts.GetChild(i).gameObject;
                //目印をつけておく
                if (child.name != "wing")
                    continue;
                //羽根それぞれにスクリプト
                child.AddComponent<WaterwheelParts>();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // mAddRotateRate is in degrees per second of game time.
            float addRotate = mAddRotateRate * Time.deltaTime * GameTimer.getTimeScale();
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, transform.localEulerAngles.z + addRotate);

            // Unscaled, because audio playback does not follow the game time scale.
            mLastPlayerSoundTimer -= Time.deltaTime;

            //何分の1回転か
            int index = Mathf.FloorToInt(transform.rotation.eulerAngles.z * mPlaySoundAngleInv);
            
            if (index != mLastPlayedSoundIndex)
            {
                // A timer above zero means the previous creak may still be sounding.
                if(mLastPlayedSoundHandle > 0 && mLastPlayerSoundTimer > 0)
                {
                    Sound.SE.fadeSE(getSEName(mLastPlayedSoundNumber), mLastPlayedSoundHandle);
                    mLastPlayedSoundHandle = -1;
                }

                float posx = Camera.main.WorldToViewportPoint(this.transform.position).x;
                // The range is wider than the screen, so a wheel just off either edge is still
                // heard.
                if(posx < 1.4f && posx > -0.3f) {
                    // Integer Range excludes the maximum, so this yields 0, 1 or 2.
                    mLastPlayedSoundNumber = Random.Range(0, 3);
                    //効果音再生
                    mLastPlayedSoundHandle = Sound.SE.playSE(getSEName(mLastPlayedSoundNumber), this.transform.position);
                    mLastPlayerSoundTimer = mSoundLength;
                }

                mLastPlayedSoundIndex = index;
            }
        }

        /// <summary>
        /// 0 and 1 select their own clips, and any other value selects the third.
        /// </summary>
        private string getSEName(int num) {
            switch (num)
            {
                case 0:
                    return "foley_prop_wheel_w_a_01";
                case 1:
                    return "foley_prop_wheel_w_a_02";
                default:
                    return "foley_prop_wheel_w_a_03";
            }
        }
    }
}
