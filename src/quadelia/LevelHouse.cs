/*
 * Lights star1 to star(num-1) with StarOnSprite and the others up to star5 with StarOffSprite; for
 * example, num 3 lights star1 and star2.
 */
using UnityEngine;

namespace quadelia
{
	public class LevelHouse : MonoBehaviour
	{
		public Sprite StarOnSprite;
		public Sprite StarOffSprite;
		
		private const int mMaxLevel = 6;
		
		public void setLevel (int num)
		{
			int i = 1;
			for (; i < num; i++) {
				string starName = "star" + i.ToString ();
				transform.FindChild (starName).GetComponent<SpriteRenderer> ().sprite = StarOnSprite;
			}
			for (i = num; i < mMaxLevel; i++) {
				string starName = "star" + i.ToString ();
				transform.FindChild (starName).GetComponent<SpriteRenderer> ().sprite = StarOffSprite;
			}
		}
	}
}
