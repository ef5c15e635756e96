/*
 * Drives a falling, spinning object that bounces on Ground colliders. It stays still until the
 * camera viewport x of its position drops to StartMoveViewPointX or below. From then on, each
 * frame it applies Gravity and moves x by the current velocity. It moves y by the average of the
 * old and new vertical velocities, and spins by RotationRate, all scaled by the game time scale.
 * While it moves down, a ray cast from its previous height detects sinking into the ground, and it
 * reflects the velocity by bounciness. reset sets the launch velocity, which can be derived from
 * TargetBoundHeight. A Player trigger plays a hit sound once.
 */
using UnityEngine;

namespace quadelia{
	public class BoundObject : MonoBehaviour {

		/** プレイヤーのレイヤー */
		static private int mLayerPlayer;
		
		/** 地面のレイヤー */
		static private int mLayerGround;

		public float Gravity = -1;
		public float bounciness = 1;

		public float StartMoveViewPointX = 1.1f;
		private bool mIsStartMove = false;

		public bool IsMoveUpwardWhenHaveTargetHeight = false;
		public float TargetBoundHeight = -1f;

		public Vector2 RootPos;
		public Vector2 RayCastPos;
		
		[SerializeField]
		private float RotationRate = 180;

		// Gravityだけで下に落とすと、フレーム管理のなかったどこかの5stみたいにみえるので
		public Vector2 mDefaultVelocity;
		private Vector2 mVelocity;

		private bool mIsPlayedHitSound = false;
		
		void Start () {
			// These layer indices are static, so every instance writes the same shared values.
			// They must be set before reset, because reset builds its ground mask from
			// mLayerGround.
			mLayerGround = LayerManager.I.getLayerIndex( "Ground" );
			mLayerPlayer = LayerManager.I.getLayerIndex( "Player" );

			reset ();
		}

		void Update () {

			// カメラの範囲内に入ったら落下開始
			// ここで当たり判定入れとくと落下してきた静止オブジェクトとの判定がとれるので、当たったら終了
			if( mIsStartMove == false ){
				// カメラの外ならアップデート抜ける
				if( Camera.main.WorldToViewportPoint( transform.position ).x > StartMoveViewPointX )
				{
					return;
				}
				else
				{
					mIsStartMove = true;
				}

			}

			// Example: with mVelocity.y of -2, Gravity of -1 and deltaTime times time scale of
			// 0.1, nextVelocityY is -2.1.
			float nextVelocityY = mVelocity.y + Gravity * Time.deltaTime * GameTimer.getTimeScale();
			transform.position += new Vector3(mVelocity.x * Time.deltaTime * GameTimer.getTimeScale(), 0, 0);


			// 前のフレームの座標からキャラクタの現在座標へのレイキャストで判定とるので、進んだ分＋α程度の長さがあればいい(と思ったけど、めり込んでるとヤバそう)
			int mask = 1 << mLayerGround;
			// The first term is this frame's signed y displacement. With the numbers above it is
			// -0.205, so the length is 9.795, slightly under 10 while falling.
			float length = 0.5f * (mVelocity.y + nextVelocityY) * Time.deltaTime * GameTimer.getTimeScale() + 10.0f;
			
			// pos is read after the x move but before the y move, so the ray starts from the
			// previous frame's height.
			Vector2 pos = transform.position;
			transform.position += new Vector3(0, 0.5f * (mVelocity.y + nextVelocityY) * Time.deltaTime * GameTimer.getTimeScale(), 0);
			
			transform.Rotate( Vector3.forward * RotationRate * Time.deltaTime * GameTimer.getTimeScale() );
			
			// The ground check runs only when the average vertical velocity points down, so an
			// object that is still rising passes through.
			if (nextVelocityY + mVelocity.y < 0) {
				RaycastHit2D hit = Physics2D.Raycast ( pos + RayCastPos, -Vector2.up, length, mask);
				if ( hit.collider != null )
				{
					// A bounce counts only if the root point ended below the hit point. exOverlap
					// divided by the average speed gives the time spent past the surface. Gravity
					// for that time is taken back out, and the velocity is flipped and scaled by
					// bounciness. The object then snaps onto the surface.
					if (transform.position.y + RootPos.y < hit.point.y) {
						// レイキャストのヒット座標と今のyのめり込んだ分の、上昇下降の距離です
						float exOverlap = (hit.point.y - (transform.position.y + RootPos.y));
						// その距離を元に、めり込んで進んだ時間を逆算します
						float preTimeOverlap = (exOverlap / (Mathf.Abs (mVelocity.y + nextVelocityY) * 0.5f));
						// めり込んででた時間分nextVelocityYをもとに戻します
						nextVelocityY -=  Gravity * preTimeOverlap;
						// まだ進むはずの残り時間で、上昇下降を反転させます
						nextVelocityY = -nextVelocityY * bounciness;
						// めり込んでる分座標を戻す
						transform.position = new Vector3(transform.position.x, hit.point.y - RootPos.y, transform.position.z);
	
						float viewPortX = Camera.main.WorldToViewportPoint( transform.position ).x;
						// The impact sound plays only while the object is not past the left edge
						// of the view (viewport x above -0.05).
						if( viewPortX > -0.05f ){
							Sound.SE.playSE( "impact_fall_wood_w_a_01", transform.position );
						}
					}
				}

			}

			// The new velocity is stored even on a bounce frame, where it is already the reflected
			// value.
			mVelocity.y = nextVelocityY;
		}
		
		private void reset()
		{
			mVelocity = mDefaultVelocity;
			mIsStartMove = false;

			// With a positive TargetBoundHeight, the vertical speed comes from v² = 2·g·h.
			// Example: Gravity -1, TargetBoundHeight 2 and a height of 0.5 above ground give s =
			// -3 and a speed of about 1.73. That speed is negated (downward) unless
			// IsMoveUpwardWhenHaveTargetHeight is set.
			if( TargetBoundHeight > 0 )
			{
				float fromPos = transform.position.y + RootPos.y;
				float rayLength = 100.0f;
				int mask = 1 << mLayerGround;
				Vector2 pos = transform.position;
				
				RaycastHit2D hit = Physics2D.Raycast ( pos + RayCastPos, -Vector2.up, rayLength, mask);
				if ( hit.collider != null )
				{
					// After this subtraction, fromPos is the height above the ground hit within
					// 100 units. With no hit, it stays the absolute world y.
					fromPos -= hit.point.y;
				}

				float s = 2 * Gravity * (TargetBoundHeight - fromPos);
				float v = Mathf.Sqrt( Mathf.Abs(s) );
				if ( IsMoveUpwardWhenHaveTargetHeight == false )
				{
					v *= -1; 
				}
				mVelocity.y = v;
			}
		}

		void OnTriggerEnter2D( Collider2D col ){
			if( col.gameObject.layer == mLayerPlayer )
			{
				// mIsPlayedHitSound is never cleared, not even by reset, so each object plays this
				// sound at most once.
				if( mIsPlayedHitSound == false ){
					Sound.SE.playSE( "impact_hit_m_wood_w_a_01", transform.position );
					mIsPlayedHitSound = true;
				}
			}
		}
	}
}
