using UnityEngine;

namespace quadelia
{
	public class DestroyOnReset : MonoBehaviour {
	
	}
}
