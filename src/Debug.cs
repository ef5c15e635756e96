/*
 * Stands in for UnityEngine.Debug wherever code calls plain Debug from the global namespace. Every
 * logging, break, line-drawing and ray-drawing method here has an empty body, so those calls
 * compile but have no effect. Only isDebugBuild does any work, and it forwards the engine's value.
 */
using UnityEngine;

// 開発途中なので、UnityEngine.Debugに置き換わってます
public static class Debug
{
	public static void Break()
	{
	}

	public static void Log(object message)
	{
	}

	public static void Log(object message, Object context)
	{
	}

	public static void LogError(object message)
	{
	}

	public static void LogError(object message, Object context)
	{
	}

	public static void LogWarning(object message)
	{
	}

	public static void LogWarning(object message, Object context)
	{
	}

	public static void LogException(object message)
	{
	}

	public static void LogException(object message, Object context)
	{
	}

	//---------------------------------------
	// static props:
	//---------------------------------------

	public static bool isDebugBuild {
		get {
			// The name is fully qualified because the bare name Debug would resolve to this class
			// and read its own property again.
			return UnityEngine.Debug.isDebugBuild;
		}
	}

	/// <summary>
	/// These overloads match the engine's draw signatures, so calls keep compiling, but nothing is
	/// drawn.
	/// </summary>
	public static void DrawLine (Vector3 start, Vector3 end)
	{
	}
	
	public static void DrawLine (Vector3 start, Vector3 end, Color color)
	{
	}
	
	public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration)
	{
	}
	
	public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
	{
	}
	
	public static void DrawRay (Vector3 start, Vector3 dir)
	{
	}
	
	public static void DrawRay (Vector3 start, Vector3 dir, Color color)
	{
	}

	public static void DrawRay (Vector3 start, Vector3 dir, Color color, float duration)
	{
	}

	public static void DrawRay (Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
	{
	}

}
