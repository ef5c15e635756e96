/*
 * Marker for the local best EASY score. It stays hidden until the score passes the best plus
 * AppearAdjust; with a best of 1200 and -50, that is above 1150. It then scrolls with the
 * background and hides for good once it leaves the camera's horizontal range.
 */
using UnityEngine;

namespace quadelia
{
	public class HighscoreSeedLeaf : MonoBehaviour
	{
		/// <summary>
		/// meter to appear from player.
		/// </summary>
		[SerializeField]
		private int AppearAdjust = -50;
		
		private int mPlayerLayer;
		private GameObject child;
		private int mHighscore;
		
		private bool mIsAppear = false;
		private bool mIsDisappear = false;
		private bool mIsFirstUpdated = false;

		// Use this for initialization
		void Start ()
		{
			child = transform.GetChild (0).gameObject;
			mPlayerLayer = LayerManager.I.getLayerIndex ("Player");
		}
		
		// Update is called once per frame
		void Update ()
		{
			/* initialize */
			if (mIsFirstUpdated == false) {
				mIsFirstUpdated = true;
				// reset runs on the first Update rather than in Start.
				reset ();
			}
			
			if (mIsDisappear) {
				return;
			}
			
			if (!mIsAppear && GameManager.getScore () > mHighscore + AppearAdjust) {
				mIsAppear = true;
				child.SetActive (true);
			}
			
			if (!mIsAppear) {
				return;
			}
			
			transform.position += BackGroundMiddle.ScrollSpeed * Time.deltaTime;
			
			if (!Singleton<MainCameraManager>.Instance.IntersectX (transform.position, 1.5f)) {
				mIsDisappear = true;
				child.SetActive (false);
			}
		}
		
		public void reset ()
		{
			ScoreManager sm = GameObject.Find ("GameManager").GetComponent<ScoreManager> ();
			mHighscore = sm.getLocalBestScore (ScoreManager.DifficultyType.EASY);
			
			child.SetActive (false);
			mIsAppear = false;
			mIsDisappear = false;
			
			// It starts just past the viewport's right edge, at y 0.
			Vector3 startPos = Singleton<MainCameraManager>.Instance.ViewportToWorldPoint (new Vector3 (1.05f, 0, 0));
			startPos.y = 0;
			transform.position = startPos;
		}
		
		void OnTriggerEnter2D (Collider2D col)
		{
			if (col.gameObject.layer == mPlayerLayer) {
				Singleton<FXPool>.Instance.GenerateHighscoreFX (transform.position);
				Sound.SE.playSE ("fx_good_w_d_01", transform.position);
			}
		}
	}
}
