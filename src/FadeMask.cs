/*
 * Fades a sprite's alpha over time. setFade stores a direction and duration and sets the starting
 * alpha. Each Update then counts the shared static timer down and writes the interpolated alpha.
 * setAlpha uses the renderer cached in Start, so setFade works only after Start has run.
 */
using UnityEngine;

// フェードマスククラス
public class FadeMask : MonoBehaviour
{
	public enum State
	{
		FadeIn = 0,
		FadeOut = 1
	};

	public const float mGameFadeInTime = 1.0f;

	private static State mState;
	private static float mFadeTime = mGameFadeInTime;
	/// <summary>
	/// Negative infinity means idle: Update does nothing until setFade sets a real time.
	/// </summary>
	private static float mFadeTimer = float.NegativeInfinity;
	private static SpriteRenderer mSpriteRenderer;

	void Start ()
	{
		if (mSpriteRenderer == null)
		{
			mSpriteRenderer = GetComponent<SpriteRenderer>();
		}
	}
	
	void Update ()
	{
		if (mFadeTimer == float.NegativeInfinity)
		{
			return;
		}

		if (mState == State.FadeIn)
		{
			mFadeTimer -= Time.deltaTime;
			if (mFadeTimer < 0)
			{
				setAlpha(0.0f);
				mFadeTimer = float.NegativeInfinity;
				return;
			}
			// Example: a time of 1.0 with 0.25 left gives alpha 0.25, so the sprite goes from
			// opaque to clear.
			float rate = mFadeTimer / mFadeTime;
			setAlpha(rate);
		}
		else
		{
			// マウスを押すと1秒フェードが0秒に
			if (Input.GetMouseButtonDown(0) && mFadeTimer != mFadeTime)
			{
				// A click jumps to the end: the timer drops below zero this frame and alpha snaps
				// to 1.
				mFadeTimer = -0.1f;
			}
			mFadeTimer -= Time.deltaTime;
			if (mFadeTimer < 0)
			{
				setAlpha(1.0f);
				mFadeTimer = float.NegativeInfinity;
				return;
			}
			float rate = 1.0f - mFadeTimer / mFadeTime;
			setAlpha(rate);
		}
	}
	
	// アルファ値を変更
	static void setAlpha(float alpha)
	{
		Color color = mSpriteRenderer.color;
		color.a = alpha;
		mSpriteRenderer.color = color;
	}
	
	// Fade設定
	public static void setFade(State state, float time)
	{
		mState = state;
		mFadeTime = mFadeTimer = time;
		float alpha = (state == State.FadeIn ? 1.0f : 0.0f);
		setAlpha(alpha);
	}
}
