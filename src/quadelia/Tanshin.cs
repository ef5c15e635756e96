/*
 * Rotates the child "tanshin" from the child "choshin": each counted turn from addChoshinRotateNum
 * adds 30 degrees, and choshin's current angle adds a twelfth of itself.
 */
using UnityEngine;

namespace quadelia
{
	public class Tanshin : MonoBehaviour 
	{
		float mChoshinRotateNum = 0f;

		Transform mChoshin;
		Transform mTanshin;

		// Use this for initialization
		void Start () 
		{
			mChoshin = transform.FindChild("choshin");
			mTanshin = transform.FindChild("tanshin");
		}
	
		// Update is called once per frame
		void Update () 
		{
			float tanshinAngle = -mChoshinRotateNum*30f;
			// 360-z turns choshin's angle the other way round, and 0.083333336 is 1/12. Example:
			// z=270 gives 90, then 7.5; with a count of 2 the angle is -60-7.5 = -67.5.
			tanshinAngle -= ((360f-mChoshin.transform.rotation.eulerAngles.z)%360f)*0.083333336f;
			mTanshin.rotation = Quaternion.Euler(new Vector3(0, 0, tanshinAngle));
		}

		public void addChoshinRotateNum()
		{
			mChoshinRotateNum += 1f;
			// Keeps the count in 0 to 11, so the accumulated angle stays under 360 degrees.
			if(mChoshinRotateNum >= 12f)
			{
				mChoshinRotateNum -= 12f;
			}
		}

	}

}
