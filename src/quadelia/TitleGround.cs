/*
 * Recycles title-screen ground tiles the same way as the main background, moving a tile to BGEnd
 * and advancing BGEnd by Width. It does this only in landscape and only during the Title state.
 */
using UnityEngine;

namespace quadelia{
	public class TitleGround : MonoBehaviour {
		
		public float Width = 2.56f;
		
		void Start () {
		}
		
		void Update () {
			// In portrait (width less than height), no tile is moved.
			if( Screen.width < Screen.height ){
				return;
			}
			
			if( GameManager.getGameState () == GameManager.State.Title )
			{
				Vector3 viewPortPoint = Camera.main.WorldToViewportPoint (transform.position);
				if (viewPortPoint.x < -0.3f) {
					Transform backGroundEnd = transform.parent.FindChild ("BGEnd");
					transform.position = new Vector3 (backGroundEnd.position.x, 0.0f, 0.0f);
					backGroundEnd.transform.position += new Vector3 (Width, 0, 0);
				}
			}
		}
	}
}
