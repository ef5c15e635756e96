/*
 * A flowerpot hazard. Once the player comes within ActiveRange horizontally, it tilts for
 * PreliminaryActionTime. It then falls under scaled gravity while drifting sideways, and it is
 * removed when it touches the player or the ground. A dropping Crow turns it off in its Start with
 * setDrop(false) and later launches it with setThrow, which skips the activation and the tilt.
 * Removal is deferred: the trigger handler only sets mDeleteFlag, and LateUpdate destroys the
 * object.
 */
using UnityEngine;

namespace quadelia
{
	public class Flowerpot : MonoBehaviour
	{
		/* preliminary action time */
		[SerializeField]
		private bool isDrop = true;
		[SerializeField]
		private float PreliminaryActionTime = 1.0f;
		
		/* rate about gravity */
		[SerializeField]
		public bool
			isThrown = false;
		/// <summary>
		/// The y part builds up gravity frame by frame; the x part is overwritten on every Falling
		/// call with HorizontalMove.
		/// </summary>
		private Vector3 mVelocity = Vector3.zero;
		[SerializeField]
		private float GravityRate = 1.0f;
		[SerializeField]
		private float HorizontalMove = -0.5f;
		private float mTimer = 0.0f; //timer for preliminary action
		
		/* activate range on scrolling window */
		[SerializeField]
		private float ActiveRange = 0.2f;
		private bool isActive = false; //flag for activation on scrolling window
		
		private bool mDeleteFlag = false; //flag for destroying this object
		private bool mIsPlayedFallSound = false;
		
		private int mPlayerLayer = -1;
		private int mGroundLayer = -1;
		private int mEnemyLayer = -1;
		
		void Start ()
		{
			// PreliminaryAction divides by this time, so values of zero or less are replaced with
			// 1.
			if (PreliminaryActionTime <= 0.0f) {
				Debug.LogWarning ("Flowerpot.cs Start() : PreliminaryActionTime must be greater than 0sec; fixed to default length.");
				PreliminaryActionTime = 1.0f;
			}
			Init ();
			mPlayerLayer = LayerManager.I.getLayerIndex ("Player");
			mGroundLayer = LayerManager.I.getLayerIndex ("Ground");
			mEnemyLayer = LayerManager.I.getLayerIndex ("Enemy");
		}
		
		/// <summary>
		/// Initialize status of this object.
		/// </summary>
		private void Init ()
		{
			transform.eulerAngles = Vector3.zero;
			mTimer = 0.0f;
			isActive = false;
			mIsPlayedFallSound = false;
		}
		
		void Update ()
		{
			if (isDrop == false) {
				return;
			}
			
			// A thrown pot goes straight to Falling, with no activation check and no tilt.
			if (isThrown) {
				Falling ();
				return;
			}
			
			/* only during active */
			if (!isActive) {
				// Once set, isActive stays true until Init runs again.
				if (Singleton<MainCameraManager>.Instance.GetDistanceXFromPlayer (transform.position) < ActiveRange) {
					isActive = true;
				} else {
					return;
				}
			}
			
			/* timer */
			mTimer += Time.deltaTime * GameTimer.getTimeScale ();
			
			/* manage w/timer */
			if (mTimer < PreliminaryActionTime) {
				PreliminaryAction ();
			} else {
				Falling ();
			}
		}
		
		private void LateUpdate ()
		{
			/* delete this object if this have flag for destroy */
			if (mDeleteFlag) {
				Destroy (gameObject);
			}
		}
		
		/// <summary>
		/// Do preliminary action
		/// </summary>
		private void PreliminaryAction ()
		{
			Vector3 temp = Vector3.zero;
			// The tilt grows quadratically: with PreliminaryActionTime 1 and mTimer 0.5, z is 60 *
			// 0.25 = 15 degrees, and it reaches 60 at the end.
			temp.z = 60.0f * Mathf.Pow (mTimer / PreliminaryActionTime, 2.0f);
			transform.eulerAngles = temp;
			
			if (mIsPlayedFallSound == false) {
				Sound.SE.playSE ("impact_fall_clay_w_a_01", transform.position);
				mIsPlayedFallSound = true;
			}
		}
		
		/// <summary>
		/// Falling itself
		/// </summary>
		private void Falling ()
		{
			Vector3 temp = Vector3.zero;
			temp.z = 75.0f * Time.deltaTime * GameTimer.getTimeScale ();
			transform.Rotate (temp);
			
			// The y speed drops by 0.98 * GravityRate per scaled second, while the x speed stays
			// constant.
			mVelocity.y -= GravityRate * 0.98f * Time.deltaTime * GameTimer.getTimeScale ();
			mVelocity.x = HorizontalMove;
			transform.position += mVelocity * Time.deltaTime * GameTimer.getTimeScale ();
		}
		
		public void setThrow (Vector3 velocity)
		{
			isThrown = true;
			isDrop = true;
			// Only the x and y of the given velocity are used; z is ignored.
			HorizontalMove = velocity.x;
			mVelocity.y = velocity.y;
		}
		
		public void setDrop (bool flg)
		{
			isDrop = flg;
		}
		
		public void setSprite (Sprite spr)
		{
			SpriteRenderer srr = transform.GetComponent<SpriteRenderer> ();
			srr.sprite = spr;
			
			BoxCollider2D bcr = transform.GetComponent<BoxCollider2D> ();
			bcr.center = Vector2.zero;
		}
		
		private void OnTriggerEnter2D (Collider2D collider)
		{
			if (collider.gameObject.layer == mPlayerLayer) {
				Singleton<FXPool>.Instance.GenerateFlowerpotBrokenFX (transform.position);
				// Breaking on the player shows the broken effect, while landing shows the vanish,
				// soul splash and blooming effects instead.
				mDeleteFlag = true;
				
				Sound.SE.playSE ("impact_hit_m_clay_w_a_01", transform.position);
			} else if (collider.gameObject.layer == mEnemyLayer) {
				return;
			} else if (collider.gameObject.layer == mGroundLayer) {
				Singleton<FXPool>.Instance.GenerateFlowerpotVanishFX (transform.position);
				Singleton<FXPool>.Instance.GenerateSoulSplashFX (transform.position);
				Singleton<FXPool>.Instance.GenerateBloomingFX (transform.position);
				mDeleteFlag = true;
				
				Sound.SE.playSE ("impact_hit_m_clay_w_b_01", transform.position);
			}
		}
		
		void OnDrawGizmos ()
		{
			if (isActive || isThrown || (isDrop == false)) {
				return;
			}
			/* draw around from which to play */
			Vector3 posTo = transform.position;
			// ActiveRange is scaled by WORLD_WIDTH here, so the line marks the activation distance
			// only while the pot is still waiting.
			posTo.x -= ActiveRange * MainCameraManager.WORLD_WIDTH;
			Gizmos.DrawLine (transform.position, posTo);
			Gizmos.DrawLine (posTo + Vector3.up * 3.0f, posTo + Vector3.down * 3.0f);
		}
		
	}
	
}
