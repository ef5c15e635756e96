/*
 * Runs one water drop through two phases. It grows from nothing to its authored scale over
 * UntilFallTime, then falls under Gravity, with all timing scaled by GameTimer. Hitting the Ground
 * layer plays a splash and effect when on screen and destroys it. Touching the Player layer plays
 * a hit sound and damage effect, and the drop is destroyed on the next Update.
 */
using UnityEngine;

namespace quadelia
{
    public class WaterDrop : MonoBehaviour
    {
        //流し込み后の状態
        private enum State : byte
        {
            Feeded = 0, Falling
        }
        /// <summary>
        /// Not set in Start, so it begins as Feeded, the zero value.
        /// </summary>
        private State mState;
        
        public float UntilFallTime = 1.0f;
        
        public float Gravity = 5.0f;
        
        /// <summary>
        /// Static and overwritten by every instance's Start with the same layer lookups.
        /// </summary>
        private static int mLayerGround, mLayerPlayer;
        private float mTimer;
        private float mVelocityY;
        private Vector3 mDefaultScale;
        private bool mIsPlayedHitSound;

        // Use this for initialization
        void Start()
        {
            mTimer = 0;
            mDefaultScale = transform.localScale;
            mVelocityY = 0;
            mLayerGround = LayerManager.I.getLayerIndex("Ground");
            mLayerPlayer = LayerManager.I.getLayerIndex("Player");
            
            float posx = Camera.main.WorldToViewportPoint(this.transform.position).x;
            // Sounds only when within a small margin of the horizontal view.
            if(posx < 1.05f && posx > -0.05f) {
                Sound.SE.playSE("impact_fall_water_w_a_01", this.transform.position);
            }
        }
        
        // Update is called once per frame
        void Update()
        {
            switch (mState)
            {
                case State.Feeded:
                    // mTimer is still exactly zero only on the first Feeded frame, so the renderer
                    // is turned on once.
                    if(mTimer == 0) {
                        //1フレームが0.0167であることに注意
                        //なので、0.ナンボはTimeが0.0167だと解釈してほしい
                        GetComponent<SpriteRenderer>().enabled = true;
                    }
                    mTimer += Time.deltaTime * GameTimer.getTimeScale();
                    if (mTimer >= UntilFallTime)
                    {
                        mState = State.Falling;
                        transform.localScale = mDefaultScale;
                    }
                    else
                    {
                        // Scales linearly with elapsed time. For example, UntilFallTime 1 with a
                        // timer of 0.25 gives a quarter of the default scale.
                        transform.localScale = mDefaultScale * (mTimer / UntilFallTime);
                    }
                    break;
                case State.Falling:
                    // Gravity pulls the velocity down, so a positive value makes the drop fall.
                    mVelocityY -= Gravity * Time.deltaTime * GameTimer.getTimeScale();
                    // Velocity and displacement both use scaled time, so the drop accelerates
                    // steadily at Gravity per second.
                    transform.position += new Vector3(0,mVelocityY * Time.deltaTime * GameTimer.getTimeScale(),0);
                    break;
            }

            // Destruction after a player hit is left to Update.
            if (mIsPlayedHitSound) 
            {
                Destroy(gameObject);
            }
        }
        
        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.gameObject.layer == mLayerGround)
            {
                float posx = Camera.main.WorldToViewportPoint(this.transform.position).x;
                if(posx < 1.05f && posx > -0.05f) {
                    Sound.SE.playSE("impact_hit_s_water_w_b_01", this.transform.position);
                    Singleton<FXPool>.Instance.GenerateWaterDropFX(this.transform.position);
                }
                // Destroyed whether or not it was on screen.
                Destroy(gameObject);
            }
            // The flag stops repeated player contacts from replaying the sound and effect before
            // Update destroys the drop.
            if (col.gameObject.layer == mLayerPlayer && !mIsPlayedHitSound) 
            {
                Sound.SE.playSE("impact_hit_s_water_w_a_01", this.transform.position);
                Singleton<FXPool>.Instance.GenerateWaterDropDamageFX(this.transform.position);
                mIsPlayedHitSound = true;
            }
        }


    }
}
