/*
 * Runs an electrified wire on a repeating cycle shaped by ElecCurve. After an optional start
 * delay, game-scaled time loops through CycleTime, and wherever the curve is at 1 or above the
 * wire sparks: particles on, collider enabled if allowed, and one spark sound per active stretch
 * when on screen. Outside those stretches, it looks AnnounceTime ahead and spawns one warning
 * effect before the next spark.
 */
using UnityEngine;

namespace quadelia
{
    public class Wire : MonoBehaviour
    {
        //開始してからチュン・・・とするまで
        [SerializeField]
        private float StartDelayTime = 0.0f;

        [SerializeField]
        private float CycleTime = 3.0f;

        [SerializeField]
        private bool IsEnableCollider = true;

        [SerializeField]
        private float AnnounceTime = 0.5f;

        /// <summary>
        /// Sampled at 0 to 1 across a cycle; a value of 1 or more means live.
        /// </summary>
        [HideInInspector]
        public AnimationCurve ElecCurve;


        private float mStartDelayRealTime = 0.0f;

        private float mTimer = 0;
        /// <summary>
        /// Stops the warning effect from repeating within one idle stretch.
        /// </summary>
        private bool isAnnounced;


        private ParticleSystem mParticleSystemPtr;
        /// <summary>
        /// Limits the spark sound to once per active stretch.
        /// </summary>
        private bool mIsPlaySound = false;
        private static int mLayerPlayer = -1;
        /// <summary>
        /// Never cleared, so the hit sound plays only once per wire.
        /// </summary>
        private bool mIsPlayedHitSound;

        // Use this for initialization
        void Start()
        {
            if (mLayerPlayer < 0)
            {
                mLayerPlayer = LayerManager.I.getLayerIndex("Player");
            }

            mParticleSystemPtr = gameObject.GetComponent<ParticleSystem>();

            if (mParticleSystemPtr == null)
            {
                Debug.Log("Wire.Start() : ParticleSystem can not be acquired");
            }

            // Emission is turned off so the wire starts idle.
            particleSystem.enableEmission = false;
        }

        // Update is called once per frame
        void Update()
        {
            float dt = Time.deltaTime;
            float tScale = GameTimer.getTimeScale();

            // The delay uses game-scaled time, and the cycle does not advance until it has passed.
            if (mStartDelayRealTime < StartDelayTime)
            {
                mStartDelayRealTime += dt * tScale;
                return;
            }

            mTimer += dt * tScale;
            // Wraps by a single CycleTime per frame.
            if (mTimer > CycleTime)
                mTimer -= CycleTime;


            float elecLevel = ElecCurve.Evaluate(mTimer / CycleTime);
            if (elecLevel >= 1)
            {
                mParticleSystemPtr.Play(true);//再生する





                // Contact is possible only while the wire is live and colliders are enabled.
                collider2D.enabled = IsEnableCollider ? true : false;
                particleSystem.enableEmission = true;
                // Re-arms the warning for the next idle stretch.
                isAnnounced = false;


                if (!mIsPlaySound)
                {
                    mIsPlaySound = true;

                    float posx = Camera.main.WorldToViewportPoint(this.transform.position).x;
                    if(posx < 1.05f && posx > -0.05f) {
                    //効果音再生
                        int r = Random.Range(0, 3);
                        Sound.SE.playSE(getSEName(r), this.transform.position);
                    }
                }
            }
            else
            {
                //予兆再生
                float t = mTimer + AnnounceTime;
                // With CycleTime 3 and AnnounceTime 0.5, a timer of 2.8 looks ahead to 0.3 in the
                // next cycle.
                if (t > CycleTime)
                    t -= CycleTime;
                elecLevel = ElecCurve.Evaluate(t / CycleTime);

                // The warning comes when the looked-ahead curve value reaches the spark level of 1.
                if (!isAnnounced && elecLevel >= 1)
                {
                    isAnnounced = true;
                    Singleton<FXPool>.Instance.GenerateElectricFX(transform.position);
                }




                // Idle stretches are never harmful.
                collider2D.enabled = false;
                particleSystem.enableEmission = false;

                // Lets the next live stretch play its sound again.
                mIsPlaySound = false;
            }
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            //ダメージを与えたから再生でいいや多分
            if (col.gameObject.layer == mLayerPlayer && !mIsPlayedHitSound) 
            {
                Sound.SE.playSE("fx_spark_w_b_01", this.transform.position);
                mIsPlayedHitSound = true;
            }
        }
        /// <summary>
        /// 0 and 1 select their own clips, and any other value selects the third.
        /// </summary>
        private string getSEName(int num) {
            switch (num)
            {
                case 0:
                    return "fx_spark_w_a_01";
                case 1:
                    return "fx_spark_w_a_02";
                default:
                    return "fx_spark_w_a_03";
            }
        }
    }
}
