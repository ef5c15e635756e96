/*
 * Holds a name-to-index table of layers and, on Awake, applies a collision matrix set in the
 * editor to Unity's 3D and 2D physics. LayerNames and the hidden layerCollision rows come from the
 * inspector. setLayerDictionary must run before setLayerCollision, because the latter looks
 * indices up through the dictionary. A second LayerManager removes only its own component, and the
 * kept one survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace quadelia
{
	// "レイヤー" 管理クラス
	public class LayerManager : MonoBehaviour
	{
		#region FIELDS
		private const int DefaultLayerLength = 8;

		private static LayerManager instance;

		// レイヤーリスト
		[HideInInspector]
		public Dictionary<string, int> Layer;

		// レイヤー衝突リスト
		[HideInInspector]
		public LayerCollision[] layerCollision;

		// インスペクタ
		[HideInInspector]
		public bool LayerNameFoldOut;
		[HideInInspector]
		public int SelectIndex;
		[HideInInspector]
		public bool LayerCollisionFoldOut;
		[HideInInspector]
		public bool IsCollisionInitialized;
		[HideInInspector]
		public int LayerLength = DefaultLayerLength;
		[HideInInspector]
		public string[] LayerNames =
		{
			"Default",
			"TransparentFX",
			"Ignore Raycast",
			"",
			"Water",
			"UI",
			"",
			""
		};

		// 物理演算・必要ならfalseにしてユーザープロパティで設定する。
		[SerializeField]
		bool isUsePhysics = true;
		[SerializeField]
		bool isUsePhysics2D = true;

		// レイヤー衝突
		[System.Serializable]
		public class LayerCollision
		{
			/// <summary>
			/// One row per layer. Entry k refers to layer LayerNames.Length - 1 - k, so the order
			/// is reversed.
			/// </summary>
			public bool[]   targetLayer;
		}
		#endregion

		#region PROPERTY
		public static LayerManager I
		{
			get
			{
				// シーン上で取得。
				if (!instance)
				{
					instance = FindObjectOfType(typeof(LayerManager)) as LayerManager;
					if (!instance)
					{
						Debug.LogError("LayerManager.cs I : LayerManager doesn't exist in Scene:" + Application.loadedLevelName + ".");
					}
				}
				return instance;
			}
		}
		#endregion

		#region FUNCTION
		// Awake
		void Awake ()
		{
			// 自分のポインタではない場合
			if(this != I)
			{
				Debug.Log("LayerManager.cs Awake() : LayerManager is already instantiated.");
				// Only this component is destroyed, not its GameObject.
				Destroy(this);
				return;
			}
			// 消えないように
			DontDestroyOnLoad(gameObject);
			// レイヤー初期化。
			setLayerDictionary();
			setLayerCollision();
		}

		// レイヤーマスクを辞書登録。
		private void setLayerDictionary()
		{
			Layer = new Dictionary<string, int>();
			try
			{
				for(var i = 0; i < LayerNames.Length; i++)
				{
					// Unity layers run from 0 to 31. A longer list throws here and the error is
					// logged, but the names up to index 31 stay registered.
					if(i > 31) { throw (new System.IndexOutOfRangeException()); }
					// Empty names are left out, so they have no dictionary entry and no collision
					// setting; a repeated name keeps its first index.
					if(LayerNames[i] == string.Empty || Layer.ContainsKey(LayerNames[i])) { continue; }
					Layer.Add ( LayerNames[i], i);
				}
			}
			catch(System.ArgumentException  ex)
			{
				Debug.LogError(ex.Message);
			}
			catch(System.IndexOutOfRangeException ex)
			{
				Debug.LogError(ex.Message);
			}
		}

		// レイヤー衝突設定
		private void setLayerCollision()
		{
			for(var x = 0; x < LayerNames.Length; x++)
			{
				if(LayerNames[x] == string.Empty) { continue; }
				// y starts at x because the matrix is symmetric, so each pair is set once.
				// Example: with 8 names, x = 0 and y = 0 read targetLayer[7], while x = 0 and y =
				// 7 read targetLayer[0].
				for(var y = x; y < LayerNames.Length; y++)
				{
					if(LayerNames[y] == string.Empty ) { continue; }
					// 物理演算
					if(isUsePhysics)
					{
						// A true entry makes the two layers ignore each other.
						Physics.IgnoreLayerCollision(getLayerIndex(LayerNames[x]), getLayerIndex(LayerNames[y]), layerCollision[x].targetLayer[LayerNames.Length - y -1]);
					}
					// 2D物理演算
					if(isUsePhysics2D)
					{
						Physics2D.IgnoreLayerCollision(getLayerIndex(LayerNames[x]), getLayerIndex(LayerNames[y]), layerCollision[x].targetLayer[LayerNames.Length - y -1]);
					}
				}
			}
		}

		/// <summary>
		/// レイヤー名からIndexを求める。
		/// <param name="layerName">レイヤー名</param>
		/// <returns>レイヤーIndex</returns>
		/// </summary>
		public int getLayerIndex(string layerName)
		{
			if(Layer.ContainsKey(layerName)) { return Layer[layerName]; }
			else
			{
				Debug.LogError("LayerManager.cs getLayerIndex() : Not found " + layerName + " in layers.");
				// -1 marks an unknown name, so callers must check for it.
				return -1;
			}
		}

		/// <summary>
		/// レイヤーIndexからレイヤー名を求める。
		/// <param name="index">レイヤーIndex</param>
		/// <returns>レイヤー名</returns>
		/// </summary>
		public string getLayerName(int index)
		{
			// Both ContainsValue and FirstOrDefault scan every entry, so the dictionary is walked
			// twice.
			if(Layer.ContainsValue(index)) { return Layer.FirstOrDefault(x => x.Value == index).Key; }
			else
			{
				Debug.LogError("LayerManager.cs getLayerName() : Layer dictionary does not contain value " + index + ".");
				return null;
			}
		}

		/// <summary>
		///レイヤー名からUnityが作成するDefaultレイヤーマスク名を求める。
		///<param name="layerName">レイヤー名</param>
		///<returns>レイヤーマスク名</returns>
		/// </summary>
		public string getLayerMaskName(string layerName)
		{
			return getLayerMaskName( getLayerIndex( layerName ) );
		}
		public string getLayerMaskName(int index)
		{
			// Reads Unity's own layer settings rather than this dictionary, so the result can
			// differ from LayerNames. An unnamed layer gives null instead of an empty string.
			var layerMaskName = LayerMask.LayerToName(index);
			if(layerMaskName == string.Empty) { return null; }
			else { return layerMaskName; }
		}
		#endregion
	}
}
