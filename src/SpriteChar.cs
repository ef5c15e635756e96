/*
 * Displays one glyph: setChar finds the SpriteRenderer on its first call, sets sprite and color on
 * every call, and writes sortingOrder only when the priority has changed.
 */
using UnityEngine;

public class SpriteChar : MonoBehaviour
{
	SpriteRenderer mSpriteRenderer;
	int mPriority = -10000;

	public void setChar(Sprite sprite, Color col, int priority)
	{
		if(mSpriteRenderer == null)
		{
			mSpriteRenderer = GetComponent<SpriteRenderer>();
		}
		mSpriteRenderer.sprite = sprite;
		mSpriteRenderer.color = col;
		if(mPriority != priority)
		{
			mSpriteRenderer.sortingOrder = priority;
			mPriority = priority;
		}
	}
}
