/*
 * Pools raindrop objects: Start creates maxEmission inactive copies of the prefab and queues them
 * in a free list. Update spawns drops at emissionRate per time-scaled second along the top or
 * right edge of the viewport. ColliderAdjust turns at most one collider off or on per frame
 * depending on frame time. Tags mark state: "RaindropDropped" while pooled, "RaindropFalling" once
 * taken out.
 */
using UnityEngine;
using System.Collections.Generic;

namespace quadelia
{
	public class RainPool: Singleton<RainPool>
	{
		[SerializeField]
		private GameObject raindropPrefab;
		[SerializeField]
		private int maxEmission = 200;
		[SerializeField]
		private int emissionRate = 20;
		[SerializeField]
		private int MaxParallelGeneration = 8;
		
		private List<GameObject> raindropObject;
		private GameObject[] mRaindrop;
		float mTimer;
		float mEmissionTime;

		[SerializeField]
		float	RaindropReduceDeltaTime = 0.018f;
		[SerializeField]
		float	RaindropIncreaseDeltaTime = 0.012f;
		[SerializeField]
		bool	m_RaindropReIncrease = false;

		void Start ()
		{
			if (raindropPrefab == null) {
				Debug.LogError("Rain.cs Start() : RaindropObject isn't fixed.");
				return;
			}
			raindropObject = new List<GameObject>(maxEmission);
			
			mRaindrop = new GameObject[maxEmission];
			for (int i=0; i<maxEmission; i++) {
				GameObject add = Instantiate (raindropPrefab) as GameObject;
				add.name = raindropPrefab.name;
				add.transform.parent = RainPool.Instance.transform;
				add.tag = "RaindropDropped";
				PoolObject(add);
				mRaindrop[i] = add;
			}
			
			mEmissionTime = (1f/emissionRate);
		}
		
		void Update ()
		{
			float deltaTimerate = GameTimer.getTimeScale();
			// The time scale enters squared; at scale 2 the timer fills four times as fast.
			mTimer += Time.deltaTime * deltaTimerate *deltaTimerate;
			
			// Caps the spawns per frame. Example: rate 20 gives 0.05 s per drop, so the cap is 0.4
			// s, or 8 drops.
			if (mTimer > mEmissionTime * MaxParallelGeneration) {
				mTimer = mEmissionTime * MaxParallelGeneration;
			}
			
			while (mTimer >= mEmissionTime){
				mTimer -= mEmissionTime;
				GameObject add = GetObjectForType();
				if (add != null){
					
					// On a slow frame new drops start with their collider off.
					if (Time.deltaTime > RaindropReduceDeltaTime){
						add.collider2D.enabled = false;
					}
					
					Vector3 tempVec = Vector3.zero;
					// One case in five spawns on the right edge (x 1, y 0.1 to 1), the rest along
					// the top edge.
					switch (Random.Range(0,5))
					{
					case 0: 
						tempVec = new Vector3 (1, Random.Range (0.1f, 1), 0);
						break;
					default:
						tempVec = new Vector3 (Random.Range (0.0f, 1.0f), 1, 0);
						break;
					}
					
					tempVec = MainCameraManager.Instance.ViewportToWorldPoint(tempVec);
					
					add.transform.position = tempVec;
				}
			}

			ColliderAdjust ();
		}

		bool ColliderAdjust(){
			float delta = Time.deltaTime;
			
			//Go back
			if (delta < RaindropReduceDeltaTime && 
			    delta > RaindropIncreaseDeltaTime ){
				// Between the two thresholds nothing changes.
				return true;
			}

			//Reduce collider
			if (delta > RaindropReduceDeltaTime){
				      
				for (int i=0; i<maxEmission; i++)
				{
					if (!mRaindrop[i].activeSelf)
						continue;
					
					if (!mRaindrop[i].collider2D.enabled)
						continue;
					// Disables one collider per call, the first active drop that still has one.
					mRaindrop[i].collider2D.enabled = false;
				
					return true;
				}
			}else if (delta < RaindropIncreaseDeltaTime && 
			          m_RaindropReIncrease == true){
				for (int i=0; i<maxEmission; i++)
				{
					if (!mRaindrop[i].activeSelf)
						continue;
					
					// Re-enabling only applies to drops taken from the pool and only when
					// m_RaindropReIncrease is set.
					if (mRaindrop[i].tag == "RaindropDropped"){					
						continue;
					}	
					
					if (mRaindrop[i].collider2D.enabled)
						continue;
					mRaindrop[i].collider2D.enabled = true;

					return true;
				}
			}
			return false;
		}

		public GameObject GetObjectForType()
		{
			if (raindropObject.Count > 0) 
			{
				// Takes from the front, so pooled drops are reused in the order they were
				// returned.
				GameObject raindrop = raindropObject[0];
				raindropObject.RemoveAt(0);
				raindrop.SetActive(true);
				raindrop.tag = "RaindropFalling";
				return raindrop;
			}
			
			return null;
		}
		
		public void PoolObject(GameObject obj)
		{
			obj.SetActive(false);
			obj.tag = "RaindropDropped";
			raindropObject.Add(obj);
		}
		
	}
}
