// Stand-in for Unity 4's runtime services: Application (scene loading, platform, OpenURL),
// Resources, Time, Screen, Input, PlayerPrefs (written through to a file), Random, Gizmos,
// TouchScreenKeyboard. Values come from what the host and the game set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0.9f; } }
	}

	public static class Application
	{
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			if (!Host.scenes.ContainsKey(name)) { throw new ArgumentException("Scene '" + name + "' couldn't be loaded"); }
			AsyncOperation op = new AsyncOperation { scene = name };
			loads.Add(op);
			return op;
		}
		public static void OpenURL(string url) { Host.OpenedURL(url); }

		internal static void Activate()
		{
			AsyncOperation op = loads.FirstOrDefault(o => o.allowSceneActivation);
			if (op == null) { return; }
			loads.Remove(op);
			Engine.LoadScene(op.scene);
			op.isDone = true;
		}
		internal static void Reset() { loads.Clear(); }
	}

	public static class Resources
	{
		public static Object Load(string path) { Object o; return Host.assets.TryGetValue(path, out o) ? o : null; }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1136;
		public static int height { get; internal set; } = 640;
	}

	public enum KeyCode { None, Q = 113 }

	public static class Input
	{
		internal static Vector3 hostPosition;
		internal static bool hostDown;
		static bool down, wasDown;
		static GameObject dragged;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 is ever held here, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down && !wasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !down && wasDown; }
		/// <summary>
		/// Any name but Fire1 gives false here, whereas Unity throws an ArgumentException for a
		/// button name not set up in its input manager.
		/// </summary>
		public static bool GetButtonDown(string name) { return name == "Fire1" && GetMouseButtonDown(0); }
		/// <summary>
		/// Nothing in this stub adds to keys, so every key reads as not pressed, unlike Unity.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		internal static void BeginFrame()
		{
			wasDown = down;
			down = hostDown;
			mousePosition = hostPosition;
		}

		// OnMouseDown to the collider under the pointer as the button goes down, OnMouseDrag while it stays down.
		internal static void SendMouseEvents()
		{
			// Only OnMouseDown and OnMouseDrag are sent, while Unity also sends OnMouseUp,
			// OnMouseUpAsButton, OnMouseEnter, OnMouseOver and OnMouseExit.
			if (GetMouseButtonDown(0)) {
				dragged = null;
				foreach (Camera c in Camera.Sorted()) {
					Vector3 v = c.ScreenToViewportPoint(mousePosition);
					if (v.x < 0 || v.x > 1 || v.y < 0 || v.y > 1) { continue; }
					Collider2D hit = Physics2D.Hits(c.ScreenToWorldPoint(mousePosition), ~0).FirstOrDefault();
					if (hit) { dragged = hit.gameObject; dragged.SendMessage("OnMouseDown"); break; }
				}
			} else if (down && dragged) {
				dragged.SendMessage("OnMouseDrag");
			}
			if (!down) { dragged = null; }
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string Path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(Path)) {
						foreach (string line in File.ReadAllLines(Path)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) { values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1)); }
						}
					}
				}
				return values;
			}
		}
		static void Save() { File.WriteAllLines(Path, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value))); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int seed { set { random = new System.Random(value); } }
		/// <summary>
		/// NextDouble stays below 1, so max never comes out, while Unity's float Range includes
		/// max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
	}

	public static class Debug
	{
		/// <summary>
		/// This is always false here, while Unity gives true in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
	}

	// Editor-only drawing: nothing is drawn in a player.
	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public enum TouchScreenKeyboardType { Default, EmailAddress }

	/// <summary>The on-screen keyboard: active until the host types a text.</summary>
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard current;
		public string text;
		public bool active = true;

		public static bool visible { get { return current != null && current.active; } }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type)
		{
			current = new TouchScreenKeyboard { text = text };
			return current;
		}
		internal static void Finish(string text)
		{
			if (current == null) { return; }
			current.text = text;
			current.active = false;
			current = null;
		}
	}
}
