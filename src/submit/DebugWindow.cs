/*
 * An empty MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace submit{
	public class DebugWindow : MonoBehaviour {
	}
}
