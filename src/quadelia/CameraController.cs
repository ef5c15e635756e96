using UnityEngine;

namespace quadelia
{
	/// <summary>
	/// Holds inspector settings only; it has no behaviour of its own.
	/// </summary>
	public class CameraController : MonoBehaviour {
		public bool TriggerX;
		public bool TriggerY;
		public bool AdjustY;
		public float AdjustYPos;
		public Vector2 ScrollSpeedMiddle;
	}
}
