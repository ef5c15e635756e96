using UnityEngine;

namespace submit
{
/// <summary>
/// Tells whether frames are being skipped: the last frame took longer than skipThreshold.
/// </summary>
public class FrameSkipManager : MonoBehaviour {

	private static FrameSkipManager mInstance;

	public static FrameSkipManager Instance {
		get{
			if (mInstance == null) {
				mInstance = FindObjectOfType<FrameSkipManager> ();
			}

			return mInstance;
		}
	}

	// Seconds a frame may take before it counts as skipping (a 60 fps frame is about 0.017).
	public float	skipThreshold	= 0.1f;

	// Read from the last frame's deltaTime when asked, so the order of Updates does not matter.
	public bool isFrameSkip {
		get{
			return Time.deltaTime > skipThreshold;
		}
	}
}
}
