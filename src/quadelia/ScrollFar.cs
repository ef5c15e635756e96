/*
 * Scrolls a far background layer. The texture's x offset follows BackGroundFar.ScrollSpeed.x times
 * mSpeedX and wraps into 0..1. The transform moves vertically by ScrollSpeed.y times mSpeedY each
 * frame. The shader's _Mono value comes from the game time scale. reset returns the offset and
 * position to where Start found them.
 */
using UnityEngine;

namespace quadelia{
	public class ScrollFar : MonoBehaviour {
		/** X方向の移動速度 */
		[SerializeField]
		private float mSpeedX;
		
		/** Y方向の移動速度 */
		[SerializeField]
		private float mSpeedY;
		
		/** 背景のX方向のオフセット */
		public float mOffsetX;
		
		/** 背景のY方向のオフセット */
		public float mOffsetY;

		/** Default position */
		private Vector3 mDefaultPosition = Vector3.zero;

		void Start () {
			// Captures the position reset returns to, so it must run before any Update moves the
			// object.
			mDefaultPosition = transform.position;
	    }
	    
	    void Update () {
		    // X方向のオフセットを更新
		    mOffsetX += BackGroundFar.ScrollSpeed.x * Time.deltaTime * mSpeedX;
	
		    // This wraps by one unit per frame, e.g. 1.03 becomes 0.03. A step larger than 1 would
		    // stay out of range for a frame.
		    if(1.0f < mOffsetX)
			    mOffsetX--;
		    else if (mOffsetX < 0.0f)
			    mOffsetX++;
		
		    // オフセットを適用
		    Vector2 vec = new Vector2( mOffsetX, this.renderer.material.GetTextureOffset( "_MainTex" ).y );
		    this.renderer.material.SetTextureOffset( "_MainTex", vec );
	
		    // Y方向のオフセットを更新
		    mOffsetY = BackGroundFar.ScrollSpeed.y * Time.deltaTime * mSpeedY;
		    // mOffsetY holds only this frame's delta, not a running total, and is added to the
		    // position.
		    Vector3 pos = transform.position;
		    pos.y += mOffsetY;
		    transform.position = pos;

			// Example: a time scale of 1 or more gives 0, 0.75 gives 0.5 and 0.5 gives 1. Scales
			// below 0.5 push the value above 1.
			this.renderer.material.SetFloat( "_Mono", 1.0f - (Mathf.Min(1.0f, GameTimer.getTimeScale()) - 0.5f) * 2.0f );
	    }

	    /// <summary>
	    /// The texture offset and mOffsetX are reset together, so the next Update starts from 0.
	    /// </summary>
	    public void reset()
	    {
		    mOffsetX = 0;
		    this.renderer.material.SetTextureOffset( "_MainTex", Vector2.zero );
		    transform.position = mDefaultPosition;
	    }
	}
}
