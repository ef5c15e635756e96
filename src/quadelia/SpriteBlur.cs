/*
 * Gives a sprite a motion trail: Start adds three child copies at alpha 0.5, 0.3 and 0.1, drawn
 * behind the original. While GameTimer.Rate is positive, Update places each copy further along the
 * frame's movement; otherwise it hides them.
 */
using UnityEngine;

namespace quadelia
{
	public class SpriteBlur : MonoBehaviour
	{
		public	float	DelayTime = 0.015f;

		private static float[] mSpriteTransparency = new float[]{0.5f, 0.3f, 0.1f};
		private Transform[]	mBlurSpriteTransforms;
		private SpriteRenderer[]	mBlurSpriteRenderers;
		private Vector3		mLastFramePosition;

		// Use this for initialization
		void Start()
		{
			mBlurSpriteTransforms = new Transform[mSpriteTransparency.Length];
			mBlurSpriteRenderers = new SpriteRenderer[mSpriteTransparency.Length];
			for(int i = 0; i < mSpriteTransparency.Length; ++i)
			{
				GameObject obj = new GameObject();
				mBlurSpriteTransforms[i] = obj.transform;
				obj.AddComponent<SpriteRenderer>();
				mBlurSpriteRenderers[i] = obj.GetComponent<SpriteRenderer>();
				mBlurSpriteTransforms[i].parent = transform;
				mBlurSpriteTransforms[i].localScale = new Vector3(1, 1, 1);
				mBlurSpriteTransforms[i].localEulerAngles = Vector3.zero;
				// Colour is copied once here, so later colour changes on the original are not
				// followed.
				Color color = GetComponent<SpriteRenderer>().color;
				mBlurSpriteRenderers[i].color = new Color(color.r, color.g, color.b, mSpriteTransparency[i]);
				mBlurSpriteRenderers[i].sortingLayerID = GetComponent<SpriteRenderer>().sortingLayerID;
				// Orders below the original: 1, 2 and 3 lower for the three copies.
				mBlurSpriteRenderers[i].sortingOrder = GetComponent<SpriteRenderer>().sortingOrder - i - 1;
			}
			mLastFramePosition = transform.position;
		}

		// Update is called once per frame
		void Update()
		{
			if(GameTimer.Rate > 0.0f)
			{
				//この状態のspriteは裏でどんどん移動しているので、これの移動する距離を求める
				Vector3 vdiff = mLastFramePosition - transform.position;
				// Adds the background scroll for this frame to the sprite's own movement.
				vdiff += BackGroundMiddle.ScrollSpeed * Time.deltaTime;
				//ここで速度調整
				vdiff *= DelayTime * (GameTimer.getTimeScale() - 1) / Time.deltaTime;
				bool isVisible = GetComponent<SpriteRenderer>().enabled;
				for(int i = 0; i < mBlurSpriteTransforms.Length; ++i)
				{
					mBlurSpriteRenderers[i].enabled = isVisible;
					mBlurSpriteRenderers[i].sprite = GetComponent<SpriteRenderer>().sprite;
					// Copy i sits i+1 steps away, so the faintest copy is furthest back.
					Vector3 offset = vdiff * (i + 1);
					mBlurSpriteTransforms[i].position = transform.position + offset;
				}
			}else{
				for(int i = 0; i < mBlurSpriteTransforms.Length; ++i)
				{
					mBlurSpriteRenderers[i].enabled = false;
				}
			}
			
			//これが次のフレームの最初にくる
			mLastFramePosition = transform.position;
		}
	}
}
