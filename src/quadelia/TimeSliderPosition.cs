/*
 * Places the time slider at the left or right screen edge, shows only the matching score board
 * child, and moves the Score object onto that board's marker. The x position comes from a screen x
 * converted through the GUI camera, offset by mNeededWidth and half of PixelWidth; only x is kept,
 * and y and z are set to 0. adjustPixelSize scales PixelWidth to the screen height.
 */
using UnityEngine;

namespace quadelia
{
	public class TimeSliderPosition : MonoBehaviour
	{
		public float PixelWidth = 1024;
		Camera mGUICamera;

		float mNeededWidth = 0;

		/// <summary>
		/// Sets the left.
		/// </summary>
		public void setLeft()
		{
			if(mGUICamera == null)
			{
				mGUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();
			}
			// Example: mNeededWidth 0 and PixelWidth 1024 give screen x -512, so the centre sits
			// half the slider's width beyond the left edge.
			float x = mGUICamera.ScreenToWorldPoint(new Vector3(mNeededWidth-0.5f*PixelWidth, 0, 0)).x;
			transform.position = new Vector3(x, 0, 0);
			transform.FindChild("ScoreBoardL").gameObject.SetActive(true);
			transform.FindChild("ScoreBoardR").gameObject.SetActive(false);
			GameObject.Find("Score").transform.position = transform.FindChild("ScoreBoardL").FindChild("ScorePosL").position;
		}

		/// <summary>
		/// Sets the right.
		/// </summary>
		public void setRight()
		{
			if(mGUICamera == null)
			{
				mGUICamera = GameObject.Find("GUICamera").GetComponent<Camera>();
			}
			// Mirrors setLeft from the right edge: screen x = Screen.width - mNeededWidth +
			// 0.5*PixelWidth.
			float x = mGUICamera.ScreenToWorldPoint(new Vector3(Screen.width-mNeededWidth+0.5f*PixelWidth, 0, 0)).x;
			transform.position = new Vector3(x, 0, 0);
			transform.FindChild("ScoreBoardR").gameObject.SetActive(true);
			transform.FindChild("ScoreBoardL").gameObject.SetActive(false);
			GameObject.Find("Score").transform.position = transform.FindChild("ScoreBoardR").FindChild("ScorePosR").position;
		}

		public void adjustPixelSize(float fixHeight)
		{
			// Example: 1024 with fixHeight 768 on a 1536-pixel screen becomes 2048; each call
			// multiplies again.
			PixelWidth *= Screen.height/fixHeight;
		}

		public void setNeededWidth(float width)
		{
			mNeededWidth = width;
		}
	}
}
