/*
 * Controls the player character. Each frame it applies Gravity, then pulls velocity toward the
 * accumulated wind. It stops against walls ahead using a rightward ray and lands on Ground using a
 * downward ray. It also drifts back toward its default x. Enemy triggers cost one life and start
 * three seconds of blinking invincibility. Running out of life or leaving the camera bounds calls
 * Dead. Dead records the score, switches to the result state and stops the background scroll.
 * reset restores everything for a new run, and WindField changes the wind through addWind.
 */
using UnityEngine;


namespace quadelia{
	public class Player : MonoBehaviour {

		/** アニメーション */
		private Animator mAnimator;

		private Vector3 mDefaultPosition;
		public Vector2 FootPos;
		public Vector2 RayCastPos;
		private Vector2 mVelocity;
		public float Gravity = -1;
		public float WindRate = 0.5f;
		public float WaterSoundHeight = -0.3f;
		private Vector2 mWindVelocity;

		[SerializeField]
		private float mLifeMax = 3;
		private float mLife = 3;

		private float mInvincibleTimer;

		/** 地面のレイヤー */
		private int mLayerGround;
		/** 敵のレイヤー */
		private int mLayerEnemy;

		/** スプライトレンダラー */
		private SpriteRenderer mRenderer;

		[SerializeField]
		private bool mIsDead = false;
		[SerializeField]
		private Vector3 Extent = Vector3.zero;
		[SerializeField]
		private float ClimbLimit = 0.3f;

		private bool mIsPlayedWaterSound = false;

		void Start () {
			// Animatorコンポーネントを取得
			mAnimator = transform.GetComponent<Animator>();
			if( mAnimator == null ){
				Debug.LogError( "Player.cs Start() : Animator is not attached!" );
			}
			// reset runs before the layers and renderer are fetched. It needs only the Animator
			// and MainCameraManager, so the Animator must be assigned first.
			reset ();

			mLayerGround = LayerManager.I.getLayerIndex( "Ground" );
			mLayerEnemy = LayerManager.I.getLayerIndex( "Enemy" );
			mRenderer = transform.FindChild( "Sprite" ).GetComponent<SpriteRenderer>();
		}

	    void Update () {
		    // Once dead, the collider is kept off and no movement, blinking or checks run.
		    if( mIsDead ){
			    collider2D.enabled = false;
			    return;
		    }
			// Invincibility counts down in unscaled time, unlike the wind term below.
			mInvincibleTimer -= Time.deltaTime;

			if( mInvincibleTimer > 0 )
			{
				// 1秒あたり8回の点滅をしているので２で割って切り捨て→奇数ビットを取得
				if( ( Mathf.FloorToInt( mInvincibleTimer * 8 ) & 1 ) == 0 )
				{
					mRenderer.enabled = true;
				}
				else
				{
					mRenderer.enabled = false;
				}
			}
			else
			{
				mRenderer.enabled = true;
			}

			// Gravity is not scaled by the game time scale here.
			mVelocity += new Vector2(0, Gravity * Time.deltaTime);
			// This pulls the whole velocity, y included, toward the wind at WindRate per second.
			// With no wind, the fall speed levels off at Gravity/WindRate, which is -2 for the
			// defaults.
			mVelocity += (mWindVelocity * GameTimer.getTimeScale() - mVelocity) * WindRate * Time.deltaTime;
			transform.position += new Vector3(mVelocity.x * Time.deltaTime, 0, 0);

			// 先にplayerを動かしてから背景を動かすのでXだけ先に着地予測＋背景位置ずれ補正したほうがHitしてなくても落とせるぽい
			// 早めに移動地面を確定させて地面から落ちないようにしています
			// 座標が落ちるまで地面は移動しない
			if (transform.position.y + FootPos.y + ClimbLimit < 0.0f) {
				// The wall check runs only when the feet plus ClimbLimit are below y=0. A
				// rightward ray as long as one frame of scroll plus 1 unit is used. If x+0.2 is
				// past the hit, the player is pushed back to 0.2 left of it.
				int mask = 1 << mLayerGround;
				float length = Mathf.Abs (BackGroundMiddle.ScrollSpeed.x) * Time.deltaTime + 1.0f;
				
				Vector2 pos = transform.position;
				Vector2 climlimpos = new Vector2(0.2f, 0);
				RaycastHit2D hit1 = Physics2D.Raycast (pos + RayCastPos, Vector2.right, length, mask);
				if (hit1.collider != null) {
					if (transform.position.x + climlimpos.x > hit1.point.x) {
						transform.position = new Vector3 (hit1.point.x - climlimpos.x, transform.position.y, transform.position.z);
					}
				}
			}
			
			int mask2 = 1 << mLayerGround;
			// While falling, the ray is shorter than 1 unit by this frame's drop. It is cast from
			// the height before the y move.
			float length2 = mVelocity.y * Time.deltaTime + 1.0f;
			
			Vector2 pos2 = transform.position;
			RaycastHit2D hit2 = Physics2D.Raycast (pos2 + RayCastPos, -Vector2.up, length2, mask2);
			transform.position += new Vector3(0, mVelocity.y * Time.deltaTime, 0);
			if (hit2.collider != null) {
				// The player lands only if the feet ended below the hit point. The player is then
				// snapped onto it and vertical speed is cleared, while x speed is kept.
				if (transform.position.y + FootPos.y < hit2.point.y) {
					transform.position = new Vector3(transform.position.x, hit2.point.y - FootPos.y, transform.position.z);
					mVelocity = new Vector2(mVelocity.x, 0);
				}
			}

			if( mIsPlayedWaterSound == false){
				// The splash plays once per life, because reset clears the flag.
				if( transform.position.y < WaterSoundHeight ){
					Sound.SE.playSE( "impact_fall_water_w_b_01", transform.position );
					mIsPlayedWaterSound = true;
				}
			}

			//　カメラの範囲内かどうか
			if( Singleton<MainCameraManager>.Instance.Intersect( transform.position, Extent ) == false ){
				// Leaving the camera area zeroes the life at once, and mIsDead keeps Dead to a
				// single call.
				mLife = 0;
				if( mIsDead == false )
				{
					collider2D.enabled = false;
					Dead();
				}
			}
			// Behind the default x, the player drifts right at 1 unit per second of unscaled time.
			if (mDefaultPosition.x > transform.position.x) {
				Vector3 localpos = transform.position;
				localpos.x += 1 * Time.deltaTime;
				transform.position = localpos;

			}
	    }

		public void OnTriggerEnter2D(Collider2D col){
			if( mIsDead ){
				return;
			}
			// A hit counts only with the invincibility timer expired, so contacts during the blink
			// cost nothing.
			if (col.gameObject.layer == mLayerEnemy && mInvincibleTimer <= 0 && mIsDead == false ) {
				// 無敵時間
				mInvincibleTimer = 3.0f;
				
				mLife--;
				if( mLife <= 0 ){
 					Dead ();
				}
			}
		}

		private void Dead()
		{
			// This depends on a GameObject named GameManager that carries a ScoreManager.
			ScoreManager scoreScript = GameObject.Find("GameManager").GetComponent<ScoreManager>();

			// The best score is read before this run is added, so the result screen gets the
			// earlier best. Ranking always uses the EASY difficulty.
			ResultScreen.setHighScore( scoreScript.getLocalBestScore( ScoreManager.DifficultyType.EASY ) );

			scoreScript.addLocalRanking( InputPlayerName.getName(), ScoreManager.DifficultyType.EASY, GameManager.getScore() );
			ResultScreen.setScore( GameManager.getScore() );

			mAnimator.SetTrigger( "Dead" );

			GameManager.switchGameState (GameManager.State.Result);
			BackGroundMiddle.setScrollSpeed( Vector3.zero );
			mIsDead = true;
		}

		public void reset()
		{
			// The player always restarts at (0.5, 0.9). The drift target is that x shifted by the
			// camera manager's player x.
			transform.position = new Vector3(0.5f, 0.9f, transform.position.z);
			mDefaultPosition = transform.position;
			mDefaultPosition.x += Singleton<MainCameraManager>.Instance.GetPlayerPositionX ();
			mVelocity = new Vector2(0, 0);
			mWindVelocity = Vector2.zero;
			// Respawn fires only when the Animator is in the PlayerDead state.
			if( mAnimator.GetCurrentAnimatorStateInfo(0).IsName("PlayerDead") )
			{
				mAnimator.SetTrigger("Respawn");
			}
			mLife = mLifeMax;
			mIsDead = false;
			mInvincibleTimer = 0;
			mIsPlayedWaterSound = false;

			collider2D.enabled = true;
		}

		public void addWind(Vector2 wind)
		{
			// Wind adds up, so overlapping WindFields sum. Each field takes back its share on
			// exit.
			mWindVelocity += wind;
		}

		/// <summary>
		/// Draws the foot line, a red box of half-size Extent for the camera bounds check, and a
		/// green line at the climb limit height.
		/// </summary>
		private void OnDrawGizmos(){
			Vector3 tmp = transform.position + new Vector3 (FootPos.x, FootPos.y, 0);
			Gizmos.DrawLine( tmp + Vector3.left, tmp + Vector3.right );

			Gizmos.color = Color.red;
			Vector3 pos = transform.position;
			Vector3 extentX = new Vector3( Extent.x, 0, 0 );
			Vector3 extentY = new Vector3( 0, Extent.y, 0 );
			Gizmos.DrawLine( pos - extentX - extentY, pos + extentX - extentY );
			Gizmos.DrawLine( pos - extentX - extentY, pos - extentX + extentY );
			Gizmos.DrawLine( pos + extentX - extentY, pos + extentX + extentY );
			Gizmos.DrawLine( pos - extentX + extentY, pos + extentX + extentY );

			Gizmos.color = Color.green;
			Vector3 posYLimit = new Vector3( transform.position.x, transform.position.y + FootPos.y + ClimbLimit, 0 );
			Gizmos.DrawLine( posYLimit + Vector3.left, posYLimit + Vector3.right );
		}
	}
}
