/*
 * Freezes and restores the objects that carry a Pauser. Each instance adds itself to a static list
 * in Start and removes itself in OnDestroy. Pause calls OnPause on every listed instance, which
 * records and then stops the enabled behaviours, awake rigidbodies, playing animations and playing
 * particle systems in its hierarchy. Resume calls OnResume, which restores what was recorded. A
 * Pauser that starts while the game is paused pauses itself at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace quadelia
{
	public class Pauser : MonoBehaviour
	{
		/// <summary>
		/// Non-null only between OnPause and OnResume, so it also marks this instance as paused and
		/// guards against pausing or resuming twice.
		/// </summary>
		private Behaviour[] mPauseBehaviours;
		private Rigidbody[] mRigidbodies;
		private Vector3[] mRigidbodyVels;
		private Vector3[] mRigidbodyAngleVels;
		private Rigidbody2D[] mRigidbody2dBodies;
		private Vector3[] mRigidbody2dVels;
		private float[] mRigidbody2dAngleVels;
		private Animation[] mAnimations;
		private ParticleSystem[] mParticleSystem;
		
		/// <summary>
		/// Shared by all instances; entries are added in Start and removed in OnDestroy.
		/// </summary>
		private static List<Pauser> mTargets = new List<Pauser>();
		private static bool m_IsPause = false;


		public static bool isPause()
		{
			return m_IsPause;
		}

		protected void Start()
		{
			mTargets.Add (this);

			if (m_IsPause)
			{
				OnPause ();
			}
		}
		protected void OnDestroy()
		{
			mTargets.Remove (this);
		}
		
		protected void OnPause()
		{
			if (mPauseBehaviours != null)
			{
				return;
			}

			//有効化されているビヘイビアのみ取得して、保存
			mPauseBehaviours = Array.FindAll(GetComponentsInChildren<Behaviour>(), obj => obj.enabled);
			// Only behaviours that were enabled are recorded, so ones that were already disabled
			// stay disabled after resume. GetComponentsInChildren also returns this Pauser, so it
			// disables itself too; Resume still reaches it because OnResume is called directly.
			foreach (Behaviour obj in mPauseBehaviours)
			{
				//無効に
				obj.enabled = false;
			}

			//停止していないRigidbodyのみ取得
			mRigidbodies = Array.FindAll(GetComponentsInChildren<Rigidbody>(), obj => !obj.IsSleeping());
			//配置替えが出来ないので、個数分の配列を作る
			mRigidbodyVels = new Vector3[mRigidbodies.Length];
			// The velocity arrays are parallel to mRigidbodies by index, and OnResume relies on
			// that order.
			mRigidbodyAngleVels = new Vector3[mRigidbodies.Length];
			for(int i=0; i<mRigidbodies.Length; i++)
			{
				//Rigidbodyの速度（加速度・慣性）と回転速度を保存して
				mRigidbodyVels[i] = mRigidbodies[i].GetComponent<Rigidbody>().velocity;
				mRigidbodyAngleVels[i] = mRigidbodies[i].GetComponent<Rigidbody>().angularVelocity;
				//停止
				mRigidbodies[i].Sleep();
			}
			
			
			//停止していないRigidbody2Dのみ取得
			mRigidbody2dBodies = Array.FindAll(GetComponentsInChildren<Rigidbody2D>(), obj => !obj.IsSleeping());
			//配置替えが出来ないので、個数分の配列を作る
			mRigidbody2dVels = new Vector3[mRigidbody2dBodies.Length];
			// 2D velocities are stored in Vector3 slots through Unity's implicit Vector2 to
			// Vector3 conversion and read back the same way.
			mRigidbody2dAngleVels = new float[mRigidbody2dBodies.Length];
			for (int i = 0; i < mRigidbody2dBodies.Length; i++)
			{
				//Rigidbodyの速度（加速度・慣性）と回転速度を保存
				mRigidbody2dVels[i] = mRigidbody2dBodies[i].GetComponent<Rigidbody2D>().velocity;
				mRigidbody2dAngleVels[i] = mRigidbody2dBodies[i].GetComponent<Rigidbody2D>().angularVelocity;
				//停止
				mRigidbody2dBodies[i].Sleep();
			}


			//再生されているアニメーションのみ取得
			mAnimations = Array.FindAll(GetComponentsInChildren<Animation>(), obj => obj.isPlaying);
			foreach(Animation anim in mAnimations)
			{
				//アニメーション（１個のゲームオブジェクトが持っている複数のアニメーション（残り秒数のアニメや燃料が減るアニメなどの）アニメーションステートも）の速度を0に
				foreach(AnimationState st in anim)
				{
					// Setting speed to 0 freezes every state of each playing animation without
					// resetting its time.
					st.speed = 0;
				}
			}

			//再生されているパーティクルのみ取得
			mParticleSystem = Array.FindAll(GetComponentsInChildren<ParticleSystem>(), obj => obj.isPlaying);
			foreach(ParticleSystem par in mParticleSystem)
			{
				//パーティクルを止める
				par.Pause(true);
			}
		}
		protected void OnResume()
		{
			if (mPauseBehaviours == null)
			{
				return;
			}

			foreach (Behaviour obj in mPauseBehaviours)
			{
				//生きているなら
				if(obj)
				{
					//ビヘイビアを有効に
					obj.enabled = true;
				}
			}

			// Entries whose objects were destroyed while paused compare equal to null and are
			// skipped.
			for(int i=0; i<mRigidbodies.Length; i++)
			{
				//生きているなら
				if(!mRigidbodies[i])
				{
					continue;
				}

				//Rigidbodyの停止を解除して
				mRigidbodies[i].WakeUp();
				//Rigidbodyの速度（加速度・慣性）と回転速度を変更前に戻す
				mRigidbodies[i].velocity = mRigidbodyVels[i];
				mRigidbodies[i].angularVelocity = mRigidbodyAngleVels[i];
			}
			
			for (int i=0; i<mRigidbody2dBodies.Length; i++)
			{
				//生きているなら
				if(!mRigidbody2dBodies[i])
				{
					continue;
				}

				//Rigidbodyの停止を解除して
				mRigidbody2dBodies[i].WakeUp();
				//Rigidbodyの速度（加速度・慣性）と回転速度を変更前に戻す
				mRigidbody2dBodies[i].velocity = mRigidbody2dVels[i];
				mRigidbody2dBodies[i].angularVelocity = mRigidbody2dAngleVels[i];
			}

			//アニメーション
			foreach(Animation anim in mAnimations)
			{
				// Every state is set to speed 1, not to its speed before the pause.
				foreach(AnimationState st in anim)
				{
					//通常状態のspeed（1）に戻す
					st.speed = 1;
				}
			}
			
			//パーティクルシステム
			mParticleSystem = Array.FindAll(GetComponentsInChildren<ParticleSystem>(), obj => !obj.isPlaying);
			// This searches again for all stopped systems in the hierarchy and replays those that
			// are paused, including ones that OnPause did not record.
			foreach (ParticleSystem par in mParticleSystem)
			{
				//止まっているパーティクルシステムを再生
				if (par.isPaused) par.Play(true);
			}

			//保存したものを削除
			mPauseBehaviours = null;
			
			mRigidbodies = null;
			mRigidbodyVels = null;
			mRigidbodyAngleVels = null;
			
			mRigidbody2dBodies = null;
			mRigidbody2dVels = null;
			mRigidbody2dAngleVels = null;

			mAnimations = null;
		}

		public static void Pause()
		{
			if (m_IsPause)
			{
				return;
			}

			foreach (Pauser script in mTargets)
			{
				script.OnPause();
			}
			// The flag is set after the loop; Start checks it, so Pausers created later in the
			// pause also freeze.
			m_IsPause = true;
		}
		
		/// <summary>
		/// Unlike Pause, there is no early return here; instances that are not paused return at
		/// once from OnResume.
		/// </summary>
		public static void Resume()
		{
			foreach (Pauser script in mTargets)
			{
				script.OnResume();
			}
			m_IsPause = false;
		}
	}
}
