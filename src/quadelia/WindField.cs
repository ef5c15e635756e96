/*
 * Changes a Player's wind while it overlaps this trigger. WindStrength is added on enter and the
 * same amount is removed on exit, so each exit must follow an enter to cancel out.
 */
using UnityEngine;

namespace quadelia{
	public class WindField : MonoBehaviour {
	
		public Vector2 WindStrength = new Vector2(0, 2);
		
		public void OnTriggerEnter2D(Collider2D col) {
			Player player = col.GetComponent<Player>();
			if(player != null)
				player.addWind(WindStrength);
		}
		
		public void OnTriggerExit2D(Collider2D col) {
			Player player = col.GetComponent<Player>();
			if(player != null)
				player.addWind(-WindStrength);
		}
	}
}
