/*
 * Adapts the attached camera to a game screen whose aspect differs from the default one, and
 * places it in the left or right part of the window. The sizes and width rate must be set through
 * the setters before adjustCameraSize, setLeft or setRight use them.
 */
using UnityEngine;

namespace quadelia
{
	public class MainCameraPosition : MonoBehaviour
	{
		private float mWidthRate;
		private Vector2 mDefaultGameScreenSize;
		private Vector2 mGameScreenSize;

		public void setDefaultGameScreenSize(Vector2 size)
		{
			mDefaultGameScreenSize = size;
		}

		public void setGameScreenSize(Vector2 size)
		{
			mGameScreenSize = size;
		}

		public void setWidthRate(float width)
		{
			mWidthRate = width;
		}

		public void adjustCameraSize()
		{
			float cameraSize = gameObject.GetComponent<Camera>().orthographicSize;
			float defaultAspect = mDefaultGameScreenSize.x / mDefaultGameScreenSize.y;
			float currentAspect = mGameScreenSize.x / mGameScreenSize.y;
		

			
			// Scales the current orthographic size by the ratio of the two aspects. For example, a
			// 16:9 default on a 4:3 screen gives size × 1.778 / 1.333, about 1.33 times larger.
			// Each call multiplies the size again.
			cameraSize = cameraSize * defaultAspect / currentAspect;
			gameObject.GetComponent<Camera>().orthographicSize = cameraSize;
		}

		public void setLeft()
		{
			// The viewport rect is in 0 to 1 screen fractions; a width rate of 0.7 puts this
			// camera in x 0.3 to 1.
			this.GetComponent<Camera>().rect = new Rect(1 - mWidthRate, 0, mWidthRate, 1);
		}

		public void setRight()
		{
			this.GetComponent<Camera>().rect = new Rect(0, 0, mWidthRate, 1);
		}
	}
}
