/*
 * Empty subclass that exposes submit.DebugWindow unchanged under melvizo.
 */
using UnityEngine;
using submit;

namespace melvizo
{
	public class sub_DebugWindow : submit.DebugWindow
	{
	}
}
