/*
 * Spawns a WaterDrop prefab from Resources as a child of this object, first after
 * UntilFirstRespawn and then every Frequency seconds of game-scaled time.
 */
using UnityEngine;
namespace quadelia
{
    public class WaterDropSpawner : MonoBehaviour
    {
        //最初の生成を行うまでに何秒待つか
        public float UntilFirstRespawn;

        //生成間隔
        public float Frequency = 2;

        //生成物
        private GameObject mWaterDrop;

        /// <summary>
        /// Counts down to the next spawn.
        /// </summary>
        private float mTimer;

        // Use this for initialization
        void Start()
        {
            mWaterDrop = Resources.Load("quadelia/Prefabs/WaterDrop") as GameObject;
            mTimer = UntilFirstRespawn;
        }

        // Update is called once per frame
        void Update()
        {
            mTimer -= Time.deltaTime * GameTimer.getTimeScale();
            if (mTimer <= 0)
            {
                GameObject spawnWaterDrop = Instantiate(mWaterDrop,transform.position,mWaterDrop.transform.rotation) as GameObject;
                spawnWaterDrop.transform.parent = this.transform;
                // Adding the interval keeps any overshoot. With a first delay of 0.5 and Frequency
                // 2, spawns come at 0.5, 2.5 and 4.5.
                mTimer += Frequency;
            }
        }
    }
}
