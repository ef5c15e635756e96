/*
 * Keeps pools of inactive effect objects, one list per prefab, filled in Start and matched by
 * name. Each Generate method first asks the main camera manager whether the position lies within
 * the view widened by 0.5. It then takes a pooled object, which is activated, and moves it there.
 * Because onlyPooled is set, an empty pool yields nothing. PoolObject deactivates an object and
 * returns it to the list whose prefab has the same name, and PoolObjectAll does that for each
 * active child.
 */
using UnityEngine;
using System.Collections.Generic;

namespace quadelia
{
	// エフェクトプールクラス
	public class FXPool : Singleton<FXPool>
	{
		/// <summary>
		/// オブジェクトプレハブ配列
		/// </summary>
		public GameObject[] objectPrefabs;
		/// <summary>
		/// プールされたオブジェクト二次元リスト
		/// </summary>
		public List<GameObject>[] pooledObjects;

		/// <summary>
		/// バッファ数
		/// </summary>
		public int[] amountToBuffer;
		/// <summary>
		/// Used for prefabs that have no matching amountToBuffer entry.
		/// </summary>
		public int defaultBufferAmount = 3;
		
		// Awake
		private void Awake()
		{
			// 自分のポインタではない場合
			if (this != Singleton<FXPool>.Instance)
			{
				// A second pool destroys its whole GameObject, so only the one that Instance
				// returns survives scene loads.
				Destroy(gameObject);
				return;
			}
			// 消えないように
			DontDestroyOnLoad(gameObject);
		}
		
		/// <summary>
		/// 雨しずくの王冠エフェクトを生成
		/// </summary>
		public void GenerateRaindropCrownFX(Vector3 position)
		{
			// Effects outside the camera view plus a 0.5 margin are skipped entirely and use no
			// pooled object.
			if (!Singleton<MainCameraManager>.Instance.Intersect(position, 0.5f))
			{
				return;
			}
			// onlyPooled is true, so when every copy is in use the effect is dropped rather than
			// instantiated.
			GameObject result = GetObjectForType("RaindropCrownFX", true);
			if (result != null)
			{
				result.transform.position = position;
			}
		}
		
		/// <summary>
		/// 魂が割れるエフェクトを生成
		/// </summary>
		public void GenerateSoulSplashFX(Vector3 position)
		{
			if (!Singleton<MainCameraManager>.Instance.Intersect(position, 0.5f))
			{
				return;
			}
			GameObject result = GetObjectForType("SoulSplashFX", true);
			if (result != null)
			{
				result.transform.position = position;
			}
		}
		
		/// <summary>
		/// 花瓶が壊れたエフェクトを生成
		/// </summary>
		public void GenerateFlowerpotBrokenFX(Vector3 position)
		{
			if (!Singleton<MainCameraManager>.Instance.Intersect(position, 0.5f))
			{
				return;
			}
			GameObject result = GetObjectForType("FlowerpotBrokenFX", true);
			if (result != null)
			{
				result.transform.position = position;
			}
		}

		/// <summary>
		/// 花瓶が消え去るエフェクトを生成
		/// </summary>
		public void GenerateFlowerpotVanishFX(Vector3 position)
		{
			if (!Singleton<MainCameraManager>.Instance.Intersect(position, 0.5f))
			{
				return;
			}
			GameObject result = GetObjectForType("FlowerpotVanishFX", true);
			if (result != null)
			{
				result.transform.position = position;
			}
		}

		/// <summary>
		/// ダメージエフェクトを生成
		/// </summary>
		public void GenerateDamageFX(Vector3 position)
		{
			if (!Singleton<MainCameraManager>.Instance.Intersect(position, 0.5f))
			{
				return;
			}
			GameObject result = GetObjectForType("DamageFX", true);
			if (result != null)
			{
				result.transform.position = position;
			}
		}

		/// <summary>
		/// 鐘が鳴るエフェクトを生成
		/// </summary>
		public void GenerateClockRangFX(Vector3 position)
		{
			if (!Singleton<MainCameraManager>.Instance.Intersect(position, 0.5f))
			{
				return;
			}
			GameObject result = GetObjectForType("ClockRangFX", true);
			if (result != null)
			{
				result.transform.position = position;
			}
		}

		/// <summary>
		/// ブルームが咲いたエフェクトを生成
		/// </summary>
		public void GenerateBloomingFX(Vector3 position)
		{
			if (!Singleton<MainCameraManager>.Instance.Intersect(position, 0.5f))
			{
				return;
			}
			// Two objects are taken, one from each pool; if one pool is empty, the other still
			// plays.
			GameObject resultR = GetObjectForType("BloomingRFX", true);
			if (resultR != null)
			{
				resultR.transform.position = position;
			}
			GameObject resultL = GetObjectForType("BloomingLFX", true);
			if (resultL != null)
			{
				resultL.transform.position = position;
			}
		}
		
		/// <summary>
		/// 水滴エフェクトを生成
		/// </summary>
		public void GenerateWaterDropFX(Vector3 position)
		{
			if (!Singleton<MainCameraManager>.Instance.Intersect(position, 0.5f))
			{
				return;
			}
			GameObject result = GetObjectForType("WaterDropFX", true);
			if (result != null)
			{
				result.transform.position = position;
			}
		}

		/// <summary>
		/// 水滴ダメージエフェクトを生成
		/// </summary>
		public void GenerateWaterDropDamageFX(Vector3 position)
		{
			if (!Singleton<MainCameraManager>.Instance.Intersect(position, 0.5f))
			{
				return;
			}
			GameObject result = GetObjectForType("WaterDropDamageFX", true);
			if (result != null)
			{
				result.transform.position = position;
			}
		}

		/// <summary>
		/// 感電エフェクトを生成
		/// </summary>
		public void GenerateElectricFX(Vector3 position)
		{
			if (!Singleton<MainCameraManager>.Instance.Intersect(position, 0.5f))
			{
				return;
			}
			GameObject result = GetObjectForType("ElectricFX", true);
			if (result != null)
			{
				result.transform.position = position;
			}
		}
		
		/// <summary>
		/// ハイスコアエフェクトを生成
		/// </summary>
		public void GenerateHighscoreFX(Vector3 position)
		{
			if (!Singleton<MainCameraManager>.Instance.Intersect(position, 0.5f))
			{
				return;
			}
			GameObject result = GetObjectForType("HighscoreFX", true);
			if (result != null)
			{
				result.transform.position = position;
				// The Reset trigger restarts the animation on an object that is being reused.
				result.transform.GetComponent<Animator>().SetTrigger("Reset");
			}
		}
		
		// スタート
		private void Start()
		{
			// Pools are built in Start, so GetObjectForType and PoolObject rely on Start having
			// run.
			pooledObjects = new List<GameObject>[objectPrefabs.Length];
			for (int i = 0; i < objectPrefabs.Length; ++i)
			{
				GameObject curprefab = objectPrefabs[i];
				pooledObjects[i] = new List<GameObject>();
				int bufferAmount;
				// Example: three prefabs with an amountToBuffer of length 1 get counts of
				// amountToBuffer[0], 3 and 3.
				if (i < amountToBuffer.Length)
				{
					bufferAmount = amountToBuffer[i];
				}
				else
				{
					bufferAmount = defaultBufferAmount;
				}

				for (int j = 0; j < bufferAmount; ++j)
				{
					GameObject tmpObj = Instantiate(curprefab) as GameObject;
					// Copies take the prefab's name in place of Unity's clone suffix, and
					// PoolObject and GetObjectForType use that name to find their list.
					tmpObj.name = curprefab.name;
					// Parenting the copies under the pool lets PoolObjectAll find them as
					// children.
					tmpObj.transform.parent = Singleton<FXPool>.Instance.transform;
					PoolObject(tmpObj);
				}
			}
		}

		// 指定のタイプのオブジェクトを取得
		public GameObject GetObjectForType(string objectType, bool onlyPooled)
		{
			return GetObjectForType(objectType, onlyPooled, true);
		}
		
		public GameObject GetObjectForType(string objectType, bool onlyPooled, bool isActivate)
		{
			for (int i = 0; i < objectPrefabs.Length; ++i)
			{
				GameObject prefab = objectPrefabs[i];
				// The first prefab with a matching name decides the result, and the break stops
				// later prefabs of the same name from being searched.
				if (prefab.name == objectType)
				{
					if (pooledObjects[i].Count > 0)
					{
						// The front of the list is taken while returns go to the end, so objects
						// are reused in first-in, first-out order.
						GameObject go = pooledObjects[i][0];
						pooledObjects[i].RemoveAt(0);
						go.SetActive(isActivate);
						return go;
					}
					else if (!onlyPooled)
					{
						// This copy keeps Unity's clone name and is not parented under the pool.
						return Instantiate(objectPrefabs[i]) as GameObject;
					}
					break;
				}
			}
			return null;
		}
		
		// オブジェクトをプールに戻す
		public bool PoolObject(GameObject obj)
		{
			for (int i = 0; i < objectPrefabs.Length; ++i)
			{
				if (objectPrefabs[i].name == obj.name)
				{
					// An object whose name matches no prefab is left untouched, and false is
					// returned.
					obj.SetActive(false);
					pooledObjects[i].Add(obj);
					return true;
				}
			}
			return false;
		}
		
		// 全オブジェクトをプールに入れる
		public bool PoolObjectAll()
		{
			bool result = true;
			// Only active children are returned. The result is false if any of them has no
			// matching prefab, but the rest are still pooled.
			for (int i = 0; i < transform.childCount; ++i)
			{
				GameObject childObj = transform.GetChild(i).gameObject;
				if (childObj.activeSelf)
				{
					result &= PoolObject(childObj);
				}
			}
			return result;
		}
	}
}
