/*
 * A property attribute that carries an optional display name and a min/max range, defaulting to
 * -100 and 100. It is allowed on any target and more than once.
 */
using UnityEngine;

namespace submit{
	[System.AttributeUsage( System.AttributeTargets.All, AllowMultiple = true )]
	public class DebugAttribute : PropertyAttribute {
		public string name;
		public float min;
		public float max;

		public DebugAttribute( string name = null, float min = -100.0f, float max = 100.0f )
		{
			this.name = name;
			this.min = min;
			this.max = max;
		}
	}
}
