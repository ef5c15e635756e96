/*
 * Turns the object 3 degrees about z each frame, so its speed depends on frame rate.
 */
using UnityEngine;

namespace submit
{
public class Rot : MonoBehaviour
{
	void Update ()
	{
		transform.Rotate (Vector3.forward * -3f);
	}
}
}
