/*
 * Both setLeft and setRight have empty bodies, so ScorePos and SliderWidth have no effect here;
 * the Score object is moved by TimeSliderPosition.
 */
using UnityEngine;

namespace quadelia
{
	public class ScorePosition : MonoBehaviour
	{
		public Vector2 ScorePos = new Vector2(10, 10);
		public float SliderWidth;

		void Start ()
		{
			setLeft();
		}

		public void setLeft()
		{
		}

		public void setRight()
		{
		}
	}

}
