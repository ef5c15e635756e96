using UnityEngine;

namespace quadelia
{
	/// <summary>
	/// Crow behaviour: waits until the player is within ActiveRange, plays a caution animation for
	/// PreliminaryActionTime, then dives along Velocity until it touches ground.
	/// </summary>
	[RequireComponent (typeof (Animator))]
	public class Crow : MonoBehaviour
	{
		/* preliminary action time */
		[SerializeField]
		private float PreliminaryActionTime = 1.0f;
		
		/* speed for falling */
		[SerializeField]
		private float FallenSpeed = 5.0f;
		
		/* movement vector */
		[SerializeField]
		private Vector3 Velocity = Vector3.zero;
		
		/* flag for returning to original position */
		[SerializeField]
		private bool isReturn = true;
		
		/* flag for raid */
		[SerializeField]
		private bool isRaid = true;
		
		/* aim player */
		[SerializeField]
		private bool isAim = false;
		
		/* range for throw an object */
		[SerializeField]
		private float DropRange = 0.5f;
		
		/* velocity given to the dropped object */
		[SerializeField]
		private Vector3 DropVelocity = new Vector3(-1, 0, 0);
		
		/* active range of this crow */
		[SerializeField]
		private float ActiveRange = 0.7f;
		
		/* rate for returning to original position */
		[SerializeField]
		private float ReturnRate = 1.0f;
		
		/* bias to player position for more active */
		[SerializeField]
		private float HormingAdjust = 0.0f;
		
		/* return range */
		[SerializeField]
		private float ReturnRange = 0.1f;
		
		/// <summary>
		/// Once set by ground contact, Update does nothing more for this crow.
		/// </summary>
		private bool isLanding = false; //flag for landing
		
		/// <summary>
		/// Set when the dive starts with positive x velocity; the sprite is then mirrored on y
		/// instead of only rotated on z.
		/// </summary>
		private bool isReverse = false; //flag for horizontal invert
		
		private float mTimer = 0.0f; //timer for preliminary action
		
		/* flag for dropping */
		[SerializeField]
		private bool isDropper = false;
		
		private bool isDropped = false; //flag for dropping
		
		/* drop object */
		[SerializeField]
		private GameObject DropObject;
		
		private Flowerpot mDropFlowerpot = null; //script easier to drop object
		
		private bool isActive = false; //flag for activation on scrolling window
		
		private bool mDeleteFlag = false; //flag for destroying this object
		
		private int mPlayerLayer = -1;
		private int mGroundLayer = -1;
		private int mEnemyLayer = -1;
		
		private bool isCautioned = false; //flag for playing preliminary animation
		
		private bool isTookOff = false; //flag for playing takeoff animation
		
		private bool mIsPlayedHitSound = false;
		
		private Animator mAnimator = null;
		
		void Start ()
		{
			/* error processing */
			if (PreliminaryActionTime <= 0.0f) {
				// A non-positive time would skip the caution phase, so it is reset to one second.
				Debug.LogWarning ("Crow.cs Start() : PreliminaryActionTime must be greater than 0sec; fixed to default length.");
				PreliminaryActionTime = 1.0f;
			}
			
			/* set object */
			mAnimator = transform.GetComponent<Animator> ();
			// Init must run before the layer lookups and the drop setup below, which do not depend
			// on it.
			Init ();
			
			/* get layer index */
			mPlayerLayer = LayerManager.I.getLayerIndex ("Player");
			mGroundLayer = LayerManager.I.getLayerIndex ("Ground");
			mEnemyLayer = LayerManager.I.getLayerIndex ("Enemy");
			
			/* set drop object */
			if (isDropper) {
				if (DropObject == null) {
					Debug.LogError ("Crow.cs Start() : This crow is dropper but drop object isn't fixed!");
				}
				// DropObject is dereferenced even after the error is logged, so a dropper crow
				// needs DropObject set with a Flowerpot on it.
				mDropFlowerpot = DropObject.GetComponent<Flowerpot> ();
				// The pot is held still here until this crow throws it with setThrow.
				mDropFlowerpot.setDrop (false);
			}
		}
		
		/// <summary>
		/// Initialize status of this object.
		/// </summary>
		private void Init ()
		{
			transform.eulerAngles = Vector3.zero;
			mTimer = 0.0f;
			isActive = false;
			isLanding = false;
			isDropped = false;
		}
		
		private void Update ()
		{
			/* only during raid */
			if (isLanding) {
				return;
			}
			
			/* if this is stopper, return */
			if (!isRaid) {
				return;
			}
			
			/* only during active */
			if (!isActive) {
				// Activation is one-way; once the player comes within ActiveRange, this check is
				// not repeated.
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
				Raid ();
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
			if (isCautioned == false) {
				/* set flag */
				isCautioned = true;
				
				/* set animation trigger */
				mAnimator.SetTrigger ("Caution");
			}
		}
		
		/// <summary>
		/// Do deceive attack.
		/// </summary>
		private void Raid ()
		{
			/* only fire once */
			if (isTookOff == false) {
				/* set flag */
				isTookOff = true;
				
				/* set animation trigger */
				mAnimator.SetTrigger ("TakeOff");
				
				/* hooming adjusting */
				if (isAim) {
					// Aiming: estimate the time to fall the vertical gap at FallenSpeed, shift the
					// target left by the scroll over that time, then choose x speed to reach it.
					Vector3 playerPos = Singleton<MainCameraManager>.Instance.PlayerObj.transform.position;
					Vector3 crowPos = transform.position;
					Vector3 rel = playerPos - crowPos;
					// Example: a vertical gap of 2 at FallenSpeed 5 and time scale 1 gives 0.4 s.
					float consumpTime = Mathf.Abs (rel.y) / (FallenSpeed * GameTimer.getTimeScale ());
					float scrollOffset = BackGroundMiddle.ScrollSpeed.x * (1.0f / GameTimer.getTimeScale ());
					
					playerPos.x -= scrollOffset * consumpTime;
					rel = playerPos - crowPos;
					
					float timeScale = GameTimer.getTimeScale ();
					float initX;
					if (timeScale >= 1.0f) {
						initX = rel.x / (consumpTime * timeScale);
					} else {
						// Below normal time scale the x speed is not divided by the scale; a
						// GameTimer.Rate term scaled by 3 + HormingAdjust is added instead.
						initX = rel.x / consumpTime + GameTimer.Rate * (3.0f + HormingAdjust);
					}
					
					Velocity.x = initX;
					Velocity.y = -FallenSpeed;
				}
				
				/* play sound effect */
				Sound.SE.playSE ("impact_fall_fly_w_a_01", transform.position);
				
				// Only the direction at takeoff decides mirroring; later changes to Velocity.x do
				// not flip the crow.
				if (Velocity.x > 0) {
					isReverse = true;
				}
			}
			
			/* direct the object according to the movement vector */
			Vector3 tempdirect = transform.eulerAngles;
			// The angle is offset by 180 degrees so the sprite faces its direction of travel; a
			// straight-left velocity gives z = 0.
			float zdir = Mathf.Rad2Deg * Mathf.Atan2 (Velocity.y, Velocity.x) + 180.0f;
			if (!isReverse) {
				tempdirect.z = zdir;
			} else {
				tempdirect.y = 180.0f;
				tempdirect.z = -zdir - 180.0f;
			}
			transform.eulerAngles = tempdirect;
			
			/* behavior for returning to original position */
			if (isReturn && Singleton<MainCameraManager>.Instance.GetDistanceYFromPlayer (transform.position) < ReturnRange) {
				// Near the player's height, y velocity grows upward each frame so the crow pulls
				// out of the dive.
				Velocity.y += ReturnRate * Time.deltaTime * GameTimer.getTimeScale ();
			}
			
			/* move this object according to the movement vector */
			transform.position += Velocity * Time.deltaTime * GameTimer.getTimeScale ();
			
			/* throw the object */
			if (isDropper && !isDropped) {
				Vector3 rel = transform.position - DropObject.transform.position;
				// Squared distance in the xy plane only, compared with DropRange squared to avoid
				// a square root.
				float distance = rel.x * rel.x + rel.y * rel.y;
				
				/* firing conditions */
				if (distance < DropRange * DropRange) {
					isDropped = true;
					mDropFlowerpot.setThrow (DropVelocity);
				}
				
				// While a dropper still holds its pot, its fall speed is capped at 5.
				if (Velocity.y < -5.0f) {
					Velocity.y = -5.0f;
				}
			}
		}
		
		public void setAway ()
		{
			// Widens the ranges and shortens the caution so the crow sets off almost at once and
			// pulls up early.
			ActiveRange = 10.0f;
			ReturnRange = 10.0f;
			PreliminaryActionTime = 0.2f;
			isReturn = true;
		}
		
		private void OnTriggerEnter2D (Collider2D collider)
		{
			// Player contact only plays the hit sound, at most once per crow.
			if (collider.gameObject.layer == mPlayerLayer) {
				if (mIsPlayedHitSound == false) {
					Sound.SE.playSE ("impact_hit_m_w_d_01", transform.position);
					mIsPlayedHitSound = true;
				}
				return;
			} else if (collider.gameObject.layer == mEnemyLayer) {
				return;
			} else if (collider.gameObject.layer == mGroundLayer) {
				/* set flag */
				isLanding = true;
				
				/* set animation trigger */
				mAnimator.SetTrigger ("Landing");
				
				/* revert character */
				if (isReverse == false) {
					// On landing the crow is set upright, keeping the mirror from the dive.
					transform.eulerAngles = Vector3.zero;
				} else {
					transform.eulerAngles = Vector3.up * 180.0f;
				}
				
				/* disable collider */
				collider2D.enabled = false;
				// With the collider off, no more trigger events arrive, so landing happens once.
				return;
			}
		}
		
		void OnDrawGizmos ()
		{
			/* draw range for throw an object */
			if (isDropper) {
				Gizmos.color = Color.green;
				Gizmos.DrawWireSphere (transform.position, DropRange);
			}
			
			/* if this crow isn't raider, end procedure */
			if (!isRaid) {
				return;
			}
			
			/* draw movement vector */
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine (transform.position, transform.position + Velocity * 5.0f);
			
			/* draw the return range */
			if (isReturn) {
				Gizmos.color = Color.red;
				Vector3 from = transform.position;
				// Ranges are fractions of the world view, so gizmos scale them by WORLD_HEIGHT or
				// WORLD_WIDTH.
				from.y -= ReturnRange * MainCameraManager.WORLD_HEIGHT;
				Gizmos.DrawLine (from + Vector3.left * 3.0f, from + Vector3.right * 3.0f);
			}
			
			/* draw around from which to play */
			if (isActive) {
				return;
			}
			Gizmos.color = Color.white;
			Vector3 posTo = transform.position;
			posTo.x -= ActiveRange * MainCameraManager.WORLD_WIDTH;
			Gizmos.DrawLine (transform.position, posTo);
			Gizmos.DrawLine (posTo + Vector3.up * 3.0f, posTo + Vector3.down * 3.0f);
		}
		
	}
}
