/*
 * Pools maxEmission copies of a prefab as inactive children of this object. While setActive(true)
 * is on, Update emits them at emissionRate, paced by the game time scale. Each emitted object is
 * taken from the front of the pool and given a random XY velocity plus a convergence point
 * relative to this transform. Objects return to the back of the pool through PoolObject; setLeft
 * and setRight mirror the convergence point and pool every active child first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace quadelia
{
	public class ConvergenceParticlePool : Singleton<ConvergenceParticlePool> {
		/// <summary>
		/// 使用するエフェクトのPrefab(外部からセット)
		/// </summary>
		[SerializeField]
		private GameObject	convergencePrefab = null;
			
		/// <summary>
		/// Pooledした状態のエフェクトのリスト
		/// </summary>
		private List<GameObject>	convergenceObject;
		
		/// <summary>
		///  最大の出現数
		/// </summary>
		[SerializeField]
		private int		maxEmission = 200;
		
		/// <summary>
		///  1秒間に作るEmissionの数
		/// </summary>
		[SerializeField]
		private int		emissionRate = 20;
		
		/// <summary>
		/// 1フレームで作れるEmissionの最大数
		/// </summary>
		[SerializeField]
		private int		MaxParallelGeneration = 8;
		
		/// <summary>
		/// 生まれた子供のサイクル時間
		/// </summary>
		[SerializeField]
		private float	childCycleTime = 1.5f;
		
		/// <summary>
		/// 収束点のポジション
		/// </summary>
		[SerializeField]
		private Vector3	convergencePosition = Vector3.zero;
		
		/// <summary>
		/// XY方向に対する最大速度
		/// </summary>
		[SerializeField]
		private float	velocityMax = 1f;
		
		/// <summary>
		/// 親から子供に向かう際のベクトルの係数
		/// </summary>
		[SerializeField]
		private float	convergenceVectorRate = 0.5f;

		/// <summary>
		/// convergenceが配列で格納されるように
		/// </summary>
		GameObject[]	mConvergence;     
		/// <summary>
		/// 派生したエフェクトのパーティクルの作成のタイマー
		/// </summary>
		float mTimer;
		
		/// <summary>
		/// 派生したエフェクトのパーティクルの作成のタイミング
		/// </summary>
		float mEmissionTime;
		
		/// <summary>
		/// EffectとしてParticlePoolが起動されているか
		/// </summary>
		private bool	isActive = false;
		
		/// <summary>
		///  生成時の処理
		/// </summary>
		void Start () {
			
			//prefabが確実にセットされているかを確認
			if( convergencePrefab == null ){
				Debug.LogError("ConvergenceParticlePool.cs Start() : ConvergenceObject isn't fixed.");
				return;
	        }
			
			// パーティクルリストの初期化
			convergenceObject = new List<GameObject>( maxEmission );
		
			mConvergence = new GameObject[maxEmission];
			
			// 初期状態のオブジェクトを配置する
			for ( int i = 0; i < maxEmission; i ++ ){
				GameObject obj = Instantiate( convergencePrefab ) as GameObject;
	            obj.name = convergencePrefab.name;
				
				// Pooled objects must be children of this transform because PoolObjectAll finds
				// them by walking its children.
				obj.transform.parent = Singleton<ConvergenceParticlePool>.Instance.transform;
				PoolObject( obj );
				
				mConvergence[i] = obj;
			}
			
			// With emissionRate 20 one object is due every 0.05 s; a rate of zero would make this
			// interval infinite.
			mEmissionTime = 1f / emissionRate;
		}
		
		/// <summary>
		///  毎フレーム側の更新
		/// </summary>
		void Update () {
			if ( !isActive ){
				return;
			}
			
			// タイムスケールの影響を受けて動くようになる
			float timer = GameTimer.getTimeScale();
			// Below normal speed time advances linearly; at or above it the scale is squared, so
			// scale 2 runs the emitter four times as fast.
			if (timer < 1) {
				mTimer += Time.deltaTime * timer;
			} else {
				mTimer += Time.deltaTime * timer * timer;
			}
			
			// Caps the backlog at MaxParallelGeneration intervals, 8 * 0.05 = 0.4 s, so a long
			// frame emits at most 8 objects.
			if ( mTimer > mEmissionTime * MaxParallelGeneration ) {
				mTimer = mEmissionTime * MaxParallelGeneration;
			}
			
			// Each interval is consumed even when the pool is empty, so time spent with nothing to
			// emit is dropped, not saved up.
			while ( mTimer >= mEmissionTime ) {
				mTimer -= mEmissionTime;
				
				GameObject obj = GetObjectForType();        
				if ( obj != null ) {
					// グローバル空間平面上の任意の点を求める
					Vector3 v = new Vector3( 	Random.Range( -velocityMax, velocityMax ),
												Random.Range( -velocityMax, velocityMax ),
												0f );
					// The convergence point moves with this transform, and the pull toward it is
					// the start velocity scaled by convergenceVectorRate, 0.5 by default.
					obj.GetComponent<ConvergenceParticle>().init(
						transform.position, 								// 現在の位置
						v,													// 現在の速度
						transform.position + convergencePosition,			// 収束点
						v * convergenceVectorRate , 						// 収束点への補正率
						childCycleTime										// CycleTime
						);
				}
			}
		}
		
		
		// プールにオブジェクトが存在する場合、先頭のものを取り出す
		public GameObject GetObjectForType(){
			
			// Taking from the front while PoolObject appends at the back makes reuse first-in
			// first-out.
			if( convergenceObject.Count > 0 ){
				
				GameObject fromPool = convergenceObject[0];
				convergenceObject.RemoveAt(0);
				fromPool.SetActive(true);
				
				return fromPool;
			}
			return null;
		}
		
		
		/// <summary>
		/// setLeft forces the convergence offset's X positive and setRight forces it negative; Y
		/// and Z are kept.
		/// </summary>
		public void setLeft(){
			PoolObjectAll();
			
			Vector3 ConVector = convergencePosition;
			ConVector.x = Mathf.Abs ( ConVector.x );
			
			convergencePosition = ConVector;
		}
		
		public void setRight(){
			PoolObjectAll();
			
			Vector3 ConVector = convergencePosition;
			ConVector.x = - Mathf.Abs ( ConVector.x );
			
			convergencePosition = ConVector;
		}
		
		
		// are you active?
		public void setActive ( bool flg ) {
			isActive = flg;
		}
		
		
		// Poolされたオブジェクトをリストに格納する
		public void PoolObject( GameObject obj )
		{
			// Deactivated before listing so a pooled object stays hidden until GetObjectForType
			// reactivates it.
			obj.SetActive(false);
			
			convergenceObject.Add(obj);
		}
		
		
		
		//0～childCountのうち有効なオブジェクトをPoolする
		public void PoolObjectAll()
		{
			for(int i = 0; i < transform.childCount; i++)
			{
				GameObject Emission_obj = transform.GetChild( i ).gameObject;
				
				// Only active children are returned, so objects already waiting in the pool are
				// not listed a second time.
				if(Emission_obj.activeSelf)
				{
					PoolObject(Emission_obj);
				}
			}
		}
		
		
		
		/// <summary>
		/// Draws a 0.2-radius wire sphere at the convergence point in the editor.
		/// </summary>
		void OnDrawGizmos(){
			Gizmos.DrawWireSphere( transform.position + convergencePosition , 0.2f );
		}
	
	}
}
