using UnityEngine;

namespace quadelia
{
	/// <summary>
	/// One fountain jet: emission is off while the cycle fraction is between mWaitStart and
	/// mWaitEnd, and on otherwise.
	/// </summary>
	public class FountainUnit : MonoBehaviour
	{
		
		/// <summary>
		/// water exit
		/// </summary>
		[SerializeField]
		private Vector3 Offset = Vector3.zero;
		
		/// <summary>
		/// hit extent (radius)
		/// </summary>
		public Vector3 Extent = Vector2.one;
		
		/// <summary>
		/// the time after next hit's vanish. 0 is start of cycle, 1 is end of cycle.
		/// </summary>
		private float mWaitEnd = 0.5f;
		
		/// <summary>
		/// cycle.
		/// </summary>
		private float mCycle = 1.0f;
		
		/// <summary>
		/// separator. 0 is start of cycle, 1 is end of cycle.
		/// </summary>
		private float mWaitStart;
		
		/// <summary>
		/// timer.
		/// </summary>
		private float mTimer;
		
		private ParticleSystem pSystem;
	
		/// <summary>
		/// collider is enabled, or not.
		/// </summary>
		private bool isColEnabled = false;
		
		private bool mIsPlayShotSound = false;
		
		private static int mLayerPlayer = -1;
		
		private int mWaterLandSoundHandle = -1;
		private bool mIsPlayingWaterLandSound = false;
		private const float mPlayWaterLandSoundStopMargin = 0.2f;
		private const float mPlayWaterLandSoundPlayMargin = 0.166f;
		private float mPlayWaterLandSoundStopTimer;
		private float mPlayWaterLandSoundPlayTimer = -1;
		
		private bool mIsPlayedHitSound = false;

		/// <summary>
		/// pSystem initialize.
		/// </summary>
		void Awake ()
		{
			pSystem = transform.GetChild (0).transform.GetComponent<ParticleSystem> ();
			if (pSystem == null) {
				Debug.LogError ("FountainUnit.cs Start() : ParticleSystem is not attached!");
			}
			
			mLayerPlayer = LayerManager.I.getLayerIndex ("Player");
			mIsPlayingWaterLandSound = false;
			mPlayWaterLandSoundPlayTimer = -1;

			// Starts silent; Update switches emission by cycle phase.
			pSystem.enableEmission = false;
			
		}
		
		/// <summary>
		/// Init w/the separator, cycle separator.
		/// </summary>
		/// <param name='wStart'>
		/// W start.
		/// </param>
		/// <param name='wEnd'>
		/// W end.
		/// </param>
		/// <param name='cycle'>
		/// Cycle.
		/// </param>
		public void Init (float wStart, float wEnd, float cycle)
		{
			mWaitStart = wStart;
			mWaitEnd = wEnd;
			mCycle = cycle;
			
			pSystem.Stop ();
		}
		
		/// <summary>
		/// Update called once per frame.
		/// </summary>
		void Update ()
		{
			/* advance timer */
			mTimer += Time.deltaTime * GameTimer.getTimeScale ();
			
			/* reset timer */
			if (mTimer >= mCycle) {
				// Subtracting keeps any overshoot, so the phase does not drift; a single step
				// longer than mCycle can still leave mTimer above it.
				mTimer -= mCycle;
			}
			
			/* is waiting? */
			if ((mTimer / mCycle > mWaitStart) && (mTimer / mCycle < mWaitEnd)) {
				if (!pSystem.isPlaying) {
					pSystem.Play ();
				}
				pSystem.enableEmission = false;
				
				// Clearing this lets the shot sound play again when the next spray phase begins.
				mIsPlayShotSound = false;
			} else {
				pSystem.enableEmission = true;
				
				if (mIsPlayShotSound == false) {
					mIsPlayShotSound = true;
					float viewportPosX = Camera.main.WorldToViewportPoint (transform.position).x;
					// The shot sound plays only if the unit is roughly on screen, with some margin
					// on the right.
					if (viewportPosX < 1.15f && viewportPosX > -0.05f) {
						Sound.SE.playSE ("fx_water_shot_w_a_01", transform.position);
					}
				}
			}
		}
		
		void LateUpdate ()
		{
			manageSound ();
			// The collider is on only in frames where a particle reached the hit box since the
			// last LateUpdate; the flag is then cleared.
			collider2D.enabled = isColEnabled;
			isColEnabled = false;
		}
		
		/// <summary>
		/// Determines whether position intersect this instance.
		/// </summary>
		/// <returns>
		/// <c>true</c> if position intersect; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='pos'>
		/// Position.
		/// </param>
		public bool isIntersect (Vector3 pos)
		{
			Vector3 slfPos = transform.position + Offset;
			if (pos.x > (slfPos.x - Extent.x) && pos.x < (slfPos.x + Extent.x)) {
				if (pos.y > (slfPos.y - Extent.y) && pos.y < (slfPos.y + Extent.y)) {
					// Called by particles, so a particle inside the box is what turns the collider
					// on.
					isColEnabled = true;
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Determines whether position is under the fountain.
		/// </summary>
		/// <returns>
		/// <c>true</c> if position is under the fountain; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='pos'>
		/// Position.
		/// </param>
		public bool isUnderTheFountain (Vector3 pos)
		{
			/* if water exit offset is minus, it's whole underwater. */
			return ((pos.y < transform.position.y + Offset.y - Extent.y)) ? true : false;
		}

		void OnDrawGizmos ()
		{
			Gizmos.color = Color.red;
			Vector3 center = transform.position + Offset;
			Vector3 extW = new Vector3 (Extent.x, 0, 0);
			Vector3 extH = new Vector3 (0, Extent.y, 0);
			Gizmos.DrawLine (center - extW - extH, center + extW - extH);
			Gizmos.DrawLine (center - extW - extH, center - extW + extH);
			Gizmos.DrawLine (center + extW - extH, center + extW + extH);
			Gizmos.DrawLine (center - extW + extH, center + extW + extH);
		}
		
		private void manageSound ()
		{
			/* play sound effect */
			if (mIsPlayingWaterLandSound == false && mPlayWaterLandSoundPlayTimer < 0 && isColEnabled) {
				float viewportPosX = Camera.main.WorldToViewportPoint (transform.position).x;
				if (viewportPosX < 1.05f && viewportPosX > -0.05f) {
					// The looping water sound starts after a delay of 0.166 scaled seconds.
					mPlayWaterLandSoundPlayTimer = mPlayWaterLandSoundPlayMargin;
				}
			}
			
			if (mPlayWaterLandSoundPlayTimer >= 0f) {
				mPlayWaterLandSoundPlayTimer -= Time.deltaTime * GameTimer.getTimeScale ();
				if (mPlayWaterLandSoundPlayTimer < 0f) {
					mWaterLandSoundHandle = Sound.SE.playSE ("impact_hit_m_water_w_a_01_lp", transform.position);
					mIsPlayingWaterLandSound = true;
					mPlayWaterLandSoundPlayTimer = -1;
				}
			}
			
			if (mIsPlayingWaterLandSound && !isColEnabled) {
				// This stop countdown uses unscaled time, unlike the start delay.
				mPlayWaterLandSoundStopTimer -= Time.deltaTime;
				if (mPlayWaterLandSoundStopTimer < 0) {
					Sound.SE.fadeSE ("impact_hit_m_water_w_a_01_lp", mWaterLandSoundHandle);
					mIsPlayingWaterLandSound = false;
				}
			}
			
			if (isColEnabled) {
				// Any contact refills the stop margin, so the loop fades only after 0.2 s without
				// water on the box.
				mPlayWaterLandSoundStopTimer = mPlayWaterLandSoundStopMargin;
			}
			
			if (mIsPlayingWaterLandSound) {
				float viewportPosX = Camera.main.WorldToViewportPoint (transform.position).x;
				// Once the unit scrolls off the left edge, the loop is faded.
				if (viewportPosX < -0.05f) {
					Sound.SE.fadeSE ("impact_hit_m_water_w_a_01_lp", mWaterLandSoundHandle);
					mIsPlayingWaterLandSound = false;
				}
			}
		}
		
		private void OnDestroy ()
		{
			// Fades any loop still playing so it does not outlive the unit.
			if (mIsPlayingWaterLandSound) {
				Sound.SE.fadeSE ("impact_hit_m_water_w_a_01_lp", mWaterLandSoundHandle);
				mIsPlayingWaterLandSound = false;
			}
		}
		
		private void OnTriggerEnter2D (Collider2D col)
		{
			if (col.gameObject.layer == mLayerPlayer) {
				if (mIsPlayedHitSound == false) {
					Sound.SE.playSE ("impact_hit_s_water_w_c_01", transform.position);
					mIsPlayedHitSound = true;
				}
				
			}
		}
	}
}
