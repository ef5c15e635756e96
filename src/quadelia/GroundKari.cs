/*
 * Holds empty Start and Update methods, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace quadelia{
	// 仮テクスチャ用なので、まともなテクスチャもらったら用済み
	public class GroundKari : MonoBehaviour {
		void Start () {
		}
		
		void Update () {
		}
	}
}
