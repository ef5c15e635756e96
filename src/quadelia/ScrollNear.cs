/*
 * Scrolls a near background by moving its texture's x offset and wrapping it into 0..1. mSpeedX,
 * scaled by the game time scale, always applies. mConstSpeedX is added only while the middle
 * background is scrolling.
 */
using UnityEngine;

namespace quadelia{
	public class ScrollNear : MonoBehaviour {
		/** X方向の移動速度 */
		[SerializeField]
		private float mSpeedX;
		
		/** X方向の自動移動速度 */
		[SerializeField]
		private float mConstSpeedX;
		
		/** X方向のオフセット */
		private float mOffsetX;

		private Vector3 mDefaultPosition = Vector3.zero;

		void Start () {
			mDefaultPosition = transform.position;
	    }
	    
	    void Update () {
		    // オフセットを徐々に増やしてスクロールしているように見せている
		    // メッシュは50枚等間隔にならんでいるのでテクスチャ座標を少しずつずらしている
		    if(BackGroundMiddle.ScrollSpeed.x != 0f)
			    mOffsetX += Time.deltaTime * (mSpeedX * GameTimer.getTimeScale() + mConstSpeedX);
		    else
			    mOffsetX += Time.deltaTime * mSpeedX * GameTimer.getTimeScale();
	
		    // This wraps by one unit per frame, e.g. -0.02 becomes 0.98.
		    if(1.0f < mOffsetX)
			    mOffsetX--;
		    else if (mOffsetX < 0.0f)
			    mOffsetX++;
		
		    // Update writes the shared material, so every renderer using that material scrolls
		    // together.
		    Vector2 vec = new Vector2( mOffsetX, this.renderer.sharedMaterial.GetTextureOffset( "_MainTex" ).y );
		    this.renderer.sharedMaterial.SetTextureOffset( "_MainTex", vec );
	    }

	    public void reset()
	    {
		    mOffsetX = 0;
		    // reset writes through renderer.material, the per-renderer instance, rather than the
		    // shared material that Update changes.
		    this.renderer.material.SetTextureOffset( "_MainTex", Vector2.zero );
		    transform.position = mDefaultPosition;
	    }
	}
}
