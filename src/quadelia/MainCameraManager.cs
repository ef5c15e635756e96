/*
 * Tracks the main camera's visible rectangle in world space, refreshed each frame, and publishes
 * its edges through static limits. At start it places the Player at a fixed fraction of the view
 * width. It converts between viewport and world coordinates and reports how far objects are from
 * the player in viewport units. The Intersect methods test points or boxes against the last
 * computed rectangle, and FXPool uses them to skip off-screen effects.
 */
using UnityEngine;

namespace quadelia
{
	public class MainCameraManager : Singleton<MainCameraManager>
	{
		private Vector3 mLeftTop;		// 左上座標
		private Vector3 mRightTop;		// 右上座標
		private Vector3 mLeftDown;		// 左下座標
		private Vector3 mRightDown;		// 右下座標
		
		/// <summary>
		/// These hold 100 until the first UpdateValues in Start overwrites them.
		/// </summary>
		[HideInInspector] public static float UPPER_LIMIT = 100;		// 上限界値
		[HideInInspector] public static float UNDER_LIMIT = 100;		// 下限界値
		[HideInInspector] public static float LEFT_LIMIT = 100;		// 左限界値
		[HideInInspector] public static float RIGHT_LIMIT = 100;		// 右限界値
		[HideInInspector] public static float WORLD_HEIGHT;	// ワールド高さ
		[HideInInspector] public static float WORLD_WIDTH;	// ワールド幅
		[HideInInspector] public GameObject PlayerObj;						// プレイヤ

		/// <summary>
		/// The player's viewport x, from 0 at the left edge to 1 at the right.
		/// </summary>
		public float PlayerPositionX = 0.2f;
		
		// Awake
		public void Awake()
		{
			// 自分のポインタではない場合
			if (this != Singleton<MainCameraManager>.Instance)
			{
				// Only the component is removed; the GameObject stays.
				Debug.Log("SEManager.cs Awake() : SEManager is already instantiated.");
				Destroy(this);
				return;
			}
			// 消えないように
			DontDestroyOnLoad(gameObject);
		}
		
		private void Start()
		{
			// An object named Player must exist in the scene; it is looked up only once, here.
			PlayerObj = GameObject.Find("Player");

			Vector3 pos = PlayerObj.transform.position;
			// Example: for an orthographic view spanning x = -5 to 5, a value of 0.2 puts the
			// player at x = -3.
			pos.x = GetPlayerPositionX();
			PlayerObj.transform.position = pos;

			UpdateValues();
		}
		
		private void Update()
		{
			UpdateValues();
		}
		
		private void UpdateValues()
		{
			Camera cam = camera;
			// The four corners feed the bounds tests, the static limits and the gizmo outline.
			mLeftTop = cam.ViewportToWorldPoint(new Vector3(0, 1, 0));
			mRightTop = cam.ViewportToWorldPoint(new Vector3(1, 1, 0));
			mLeftDown = cam.ViewportToWorldPoint(new Vector3(0, 0, 0));
			mRightDown = cam.ViewportToWorldPoint(new Vector3(1, 0, 0));
			UPPER_LIMIT = mLeftTop.y;
			UNDER_LIMIT = mLeftDown.y;
			LEFT_LIMIT = mLeftDown.x;
			RIGHT_LIMIT = mRightDown.x;
			WORLD_HEIGHT = UPPER_LIMIT - UNDER_LIMIT;
			WORLD_WIDTH = RIGHT_LIMIT - LEFT_LIMIT;
		}

	    public Vector3 ViewportToWorldPoint(Vector2 pos)
        { 
            return ViewportToWorldPoint(new Vector3(pos.x, pos.y, 0));
        }
	    public Vector3 ViewportToWorldPoint(Vector3 pos)
        { 
		    Vector3 p = camera.ViewportToWorldPoint(pos);
			// Flattens the point onto z = 0 so it sits in the play plane rather than at camera
			// depth.
			p.z = 0;
			return p;
        }

        public float GetPlayerPositionX()
        {
            return ViewportToWorldPoint(new Vector3(PlayerPositionX, 0, 0)).x;
        }


        public float GetDistanceXFromPlayer(Vector2 pos)
        {
            return GetDistanceXFromPlayer(new Vector3(pos.x, pos.y, 0));
        }
        public float GetDistanceXFromPlayer(Vector3 pos)
        {
            // Measured in viewport units against the fixed PlayerPositionX, not the player's
            // actual position. Example: an object at viewport x 0.7 gives 0.5.
            return camera.WorldToViewportPoint(pos).x - PlayerPositionX;
        }

        public float GetDistanceYFromPlayer(Vector2 pos)
        {
            return GetDistanceYFromPlayer(new Vector3(pos.x, pos.y, 0));
        }
        public float GetDistanceYFromPlayer(Vector3 pos)
        {
			Vector3 objPos = camera.WorldToViewportPoint(pos);
			// Unlike the x version, this one uses the player's current transform.
			Vector3 playerPos = camera.WorldToViewportPoint(PlayerObj.transform.position);

            return objPos.y - playerPos.y;
        }

		public bool IntersectX(Vector3 point)
		{
			return IntersectX(point, 0.0f);
		}
		
		public bool IntersectX(Vector3 point, float threshold)
		{
			// The comparisons are strict, so a point exactly on an edge plus threshold counts as
			// outside. A positive threshold widens the view. Example: edges at -5 and 5 with
			// threshold 0.5 accept x in (-5.5, 5.5).
			if (point.x < mRightDown.x + threshold && point.x > mLeftDown.x - threshold)
			{
				return true;
			}
			return false;
		}
		
		public bool IntersectX(Vector3 centerPos, Vector3 extent)
		{
			return IntersectX(centerPos, extent, 0);
		}
		
		public bool IntersectX(Vector3 centerPos, Vector3 extent, float threshold)
		{
			// Box overlap: the box's left edge must lie left of the view's right edge, and its
			// right edge right of the view's left edge.
			if ((centerPos.x - extent.x) < mRightDown.x + threshold &&
			    (centerPos.x + extent.x) > mLeftDown.x - threshold)
			{
				return true;
			}
			return false;
		}

		public bool IntersectY(Vector3 point)
		{
			return IntersectY(point, 0.0f);
		}
		
		public bool IntersectY(Vector3 point, float threshold)
		{
			// Uses the right-hand corners for top and bottom; for an unrotated camera these share
			// y with the left corners.
			if (point.y < mRightTop.y + threshold && point.y > mRightDown.y - threshold)
			{
				return true;
			}
			return false;
		}
		
		public bool IntersectY(Vector3 centerPos, Vector3 extent)
		{
			return IntersectY(centerPos, extent, 0);
		}
		
		public bool IntersectY(Vector3 centerPos, Vector3 extent, float threshold)
		{
			if ((centerPos.y - extent.y) < mRightTop.y + threshold &&
			    (centerPos.y + extent.y) > mRightDown.y - threshold)
			{
				return true;
			}
			return false;
		}
		
		public bool Intersect(Vector3 point)
		{
			return Intersect(point, 0.0f);
		}
		
		public bool Intersect(Vector3 point, float threshold)
		{
			if (IntersectX(point, threshold) && IntersectY(point, threshold))
			{
				return true;
			}
			return false;
		}
		
		public bool Intersect(Vector3 centerPos, Vector3 extent)
		{
			return Intersect(centerPos, extent, 0);
		}
		
		public bool Intersect(Vector3 centerPos, Vector3 extent, float threshold)
		{
			if (IntersectX(centerPos, extent, threshold) && IntersectY(centerPos, extent, threshold))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Draws the rectangle last computed by UpdateValues; before Start runs, all four corners
		/// are zero.
		/// </summary>
		private void OnDrawGizmos()
		{
			Gizmos.color = Color.white;
			Gizmos.DrawLine(mLeftTop, mRightTop);
			Gizmos.DrawLine(mRightTop, mRightDown);
			Gizmos.DrawLine(mLeftTop, mLeftDown);
			Gizmos.DrawLine(mLeftDown, mRightDown);
		}
	}
}
