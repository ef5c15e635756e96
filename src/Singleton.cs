/*
 * Caches a static Instance per type, found in the scene on first access. If none exists, an error
 * is logged and null is returned.
 */
using UnityEngine;

// シングルトンマネージャ
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;
	
	public static T Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(T)) as T;
				if (!instance)
				{
					Debug.LogError("Singleton.cs Instance : " + typeof(T) +
					               " doesn't exist in Scene:" + Application.loadedLevelName + ".");
				}
			}
			return instance;
		}
	}
}
