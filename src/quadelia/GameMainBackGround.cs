/*
 * Recycles a background tile for endless scrolling. When its viewport x goes below -0.3, the tile
 * jumps to the x of the sibling named BGEnd. BGEnd then moves Width further right, so the tiles
 * leapfrog one another.
 */
using UnityEngine;

namespace quadelia{
	public class GameMainBackGround : MonoBehaviour {

		public float Width = 3.18f;
		public float ResetPositionZ = 3.5f;		// リセットするときのカメラとの奥行き。カメラ自体移動するならずらす

	    void Update () {
			Vector3 viewPortPoint = Camera.main.WorldToViewportPoint( transform.position );
			if( viewPortPoint.x < -0.3f ){
				Transform backGroundEnd = transform.parent.FindChild( "BGEnd" );
				transform.position = new Vector3( backGroundEnd.position.x, 0.0f, ResetPositionZ );
				// The local z is set after the world position, so the tile ends at ResetPositionZ
				// relative to its parent.
				transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, ResetPositionZ );
				backGroundEnd.transform.position += new Vector3( Width, 0, 0 );

			}
		}
	}
}
