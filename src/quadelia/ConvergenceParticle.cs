/*
 * Animates a pooled sprite particle along a cubic Hermite curve. init sets the start and end
 * points and tangents, zeroes the scale, and picks a random tint. Update normalizes elapsed
 * unscaled time by cycleTime into 0..1. It feeds that value through moveCurve to get the Hermite
 * parameter, and through sizeCurve and alphaCurve to get the scale and alpha. At 1 or more, it
 * hands the GameObject back to ConvergenceParticlePool.
 */
using UnityEngine;

namespace quadelia{
	public class ConvergenceParticle : MonoBehaviour {
		
		/// 移動用カーブ(Animation Curve)
		/// 事前にインスペクター上でY値を 0～1 のカーブを作っておく。
		public AnimationCurve moveCurve;
		
		/// スケール用カーブ(Animation Curve)
		/// 事前にインスペクター上でY値を 0～1 のカーブを作っておく。
		public AnimationCurve sizeCurve;
		
		/// カラー用カーブ(Animation Curve)
		/// 事前にインスペクター上でY値を 0～1 のカーブを作っておく。
		public AnimationCurve alphaCurve;
		
		/// カーブ用のタイマー
		private float timer;
		
		/// サイクル時間
		[SerializeField]
		private float cycleTime = 2.0f;
		
		/// サイズの最大値
		public float sizeMax = 10;

		public Color[] startColor;
		public int colorVariationLength = 5;

		private Vector3 startPosition = Vector3.zero;
		private Vector3 startVector = Vector3.zero;
		
		private Vector3 convergencePos = Vector3.zero;
		private Vector3 convergenceVector = Vector3.zero;

			public void init( Vector3 startPos, Vector3 startVec, Vector3 endPos, Vector3 endVec, float cycle )
		{
			startPosition = startPos;
			startVector = startVec;
			convergencePos = endPos;
			convergenceVector = endVec;
			timer = 0;
			cycleTime = cycle;

			transform.position = startPos;
			transform.localScale = Vector3.zero;
			// Random.Range with ints excludes the upper bound, so the index runs from 0 to
			// colorVariationLength-1. startColor needs at least that many entries.
			renderer.material.color = startColor[ Random.Range( 0, colorVariationLength ) ];
		}

		void Update () {
			timer += Time.deltaTime;
			float time = timer / cycleTime;
			if( time >= 1.0f ){
				// The return means the final, overshooting frame is never applied to the
				// transform.
				Singleton<ConvergenceParticlePool>.Instance.PoolObject( this.gameObject );
				return;
			}

			Vector3 pos = hermite( startPosition, startVector, convergencePos, convergenceVector, moveCurve.Evaluate( time ) );
			// The scale is uniform and comes straight from the curve value, so a curve running 0
			// to 1 gives a scale up to 1.
			Vector3 ls = Vector3.one * sizeCurve.Evaluate( time );
			Color color = this.renderer.material.color;
			color.a = alphaCurve.Evaluate( time );
			
			transform.position = pos;
			transform.localScale = ls;
			this.renderer.material.color = color;
		}

		private Vector3 hermite(Vector3 startPos, Vector3 startVec, Vector3 endPos, Vector3 endVec, float time){
			// d holds t³, t² and t, the powers used by the Hermite basis below.
			float[] d = {time * time * time, time * time, time};
			float[] hx = {startPos.x, startVec.x, endPos.x, endVec.x};
			float[] hy = {startPos.y, startVec.y, endPos.y, endVec.y};

			// At t=0 this reduces to startPos. At t=1 the coefficients sum to endPos, because the
			// startPos, startVec and endVec terms cancel. The tangents are taken in
			// curve-parameter units.
			float retX = (2 * hx[0] + hx[1] - 2 * hx[2] + hx[3]) * d[0] +
						(-3 * hx[0] - 2 * hx[1] + 3 * hx[2] - hx[3]) * d[1] +
						(hx[1]) * d[2] + (hx[0]);
			float retY = (2 * hy[0] + hy[1] - 2 * hy[2] + hy[3]) * d[0] +
						(-3 * hy[0] - 2 * hy[1] + 3 * hy[2] - hy[3]) * d[1] +
						(hy[1]) * d[2] + (hy[0]);
			// z is always 0, whatever z the inputs carry.
			return new Vector3( retX, retY, 0 );
		}
	}
}
