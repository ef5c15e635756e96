/*
 * Moves a pooled raindrop. It falls at Velocity scaled by the square of the game time scale,
 * stretches its child sprite to match, and drifts with the background scroll. On its first trigger
 * contact it turns off its collider, spawns a crown effect and shrinks its sprite away. Falling
 * below the camera's lower limit, shrinking out, or passing the left edge resets it through Init
 * and hands it back to RainPool.
 */
using UnityEngine;

namespace quadelia
{
    public class Raindrop : MonoBehaviour
    {
        /// <summary>
        /// Child "Sprite" object whose scale is stretched and shrunk; the root itself is not
        /// scaled.
        /// </summary>
        private GameObject mSprite;
        /// <summary>
        /// Working scale: reset to NormalScale by Init, then reduced while the drop shrinks away.
        /// </summary>
        private Vector3 DefaultScale;
        private bool isDropped;
        
        [SerializeField]
        private Vector3 Velocity = new Vector3(-0.5f, -15, 0);
        
        [SerializeField]
        private Vector3 NormalScale = new Vector3(1, 10, 1);
        
        // Use this for initialization
        private void Start()
        {
            mSprite = this.transform.FindChild("Sprite").gameObject;
            if (Velocity.y >= 0)
                Debug.LogWarning("Raindrop.cs Start() : Antigravity raining.");
            // Init doubles as the reset for pooled reuse.
            Init();
        }
        
        private void Init()
        {
            DefaultScale = NormalScale;
            mSprite.transform.localScale = DefaultScale;
            isDropped = false;
            
            // Re-enabled here because Drop turns the collider off.
            collider2D.enabled = true;
        }
        
        // Update is called once per frame
        private void Update()
        {
            Vector3 pos = transform.position;
            if (isDropped)
            {
                deleteRaindrop();
            }
            else
            {
                //deltaTimeは「画像1枚が表示されるのにかかる時間 (単位:秒)」
                //Time.timeScaleは、実行速度倍率（通常は1.0)
                //timeSTimeは、deltaTimeは遅くなった分多く出力される 
                float timeScale = GameTimer.getTimeScale();
                //落下
                pos += Velocity * (Time.deltaTime * timeScale * timeScale);

                //無限大の高くから降ってきて、プレイヤーの足元で死ぬ雨は見たくない
                if (!isDropped && pos.y < MainCameraManager.UNDER_LIMIT - 1)
                {
                    //開始地点へとワープ
                    Init();
                    // Init runs first so the drop goes back to the pool already reset.
                    Singleton<RainPool>.Instance.PoolObject(gameObject);
                }

                //落下している時は伸びる
                Vector3 scale = DefaultScale;
                // Below normal speed the sprite shortens in proportion. Above it, only half the
                // excess applies: a scale of 3 gives a factor of 2.
                if (timeScale <= 1.0f)
                    scale.y *= timeScale;
                else
                    scale.y *= (timeScale - 1.0f) * 0.5f + 1.0f;
                mSprite.transform.localScale = scale;
            }

            //背景分
            pos += BackGroundMiddle.ScrollSpeed * Time.deltaTime;

            //左端まで来たらそこで終了(プレイヤーはもう逃げていないので)
            // A drop already pooled above this frame is not pooled twice.
            if (pos.x <= -0.1f && gameObject.activeSelf)
            {
                //開始地点へとワープ
                Init();
                // Also reached by drops that are shrinking after a hit, since the background drift
                // applies in both states.
                Singleton<RainPool>.Instance.PoolObject(gameObject);
            }
            transform.position = pos;
        }
        
        /// <summary>
        /// Shrinks the stored scale each frame until it is below 1, then resets and pools the drop.
        /// </summary>
        private void deleteRaindrop()//雨が落ちた時に小さくなって消える
        {
            Vector3 scale = DefaultScale;
            float timeScale = GameTimer.getTimeScale();
            // With Velocity.y of -15, a time scale of 1 and a 60 fps frame, y loses about 0.75 per
            // frame, so a scale of 10 is gone in about 12 frames.
            scale.y -= -Velocity.y * 3 * Time.deltaTime * timeScale * timeScale;
            if (scale.y < 1)
            {
                //開始地点へとワープ

                Init();
                Singleton<RainPool>.Instance.PoolObject(gameObject);
            }
            else
            {
                DefaultScale = scale;

                //deltaTimeは「画像1枚が表示されるのにかかる時間 (単位:秒)」
                //Time.timeScaleは、実行速度倍率（通常は1.0)
                //timeSTimeは、deltaTimeは遅くなった分多く出力される 
                if (timeScale <= 1.0f)
                    scale.y *= timeScale;
                else
                    scale.y *= (timeScale - 1.0f) * 0.5f + 1.0f;
                mSprite.transform.localScale = scale;
            }
        }

        /// <summary>
        /// Switches into the shrinking state and turns off the collider so further contacts are
        /// ignored.
        /// </summary>
        private void Drop()
        {
            isDropped = true;
            gameObject.tag = "RaindropDropped";
            collider2D.enabled = false;
        }
        
        private void OnTriggerEnter2D(Collider2D collider)
        {
            Drop();
            Vector3 pos = transform.position;
            // Clamps the effect to y 0 or above so the crown never spawns below that height.
            if(pos.y < 0) pos.y = 0;
            Singleton<FXPool>.Instance.GenerateRaindropCrownFX(pos);
        }
    }
}
