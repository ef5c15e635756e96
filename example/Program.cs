// The host: plays the part of the Unity player. It loads "Logo" through the start, runs frames
// at 1/60 s and turns the commands read from standard input into touches and device events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game from text: each command turns into pointer, platform, popup or sound-environment
/// changes on Host, and time only moves forward through Host.Step, so the output reflects frames
/// that actually ran.
/// </summary>
public static class Program
{
	/// <summary>
	/// One frame's length in seconds; wait divides by it, so 0.5 s becomes 30 frames.
	/// </summary>
	const float Frame = 1f / 60f;

	/// <summary>
	/// Runs n fixed steps; zero or a negative n runs none.
	/// </summary>
	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) { Host.Step(Frame); }
	}

	public static GameObject Named(string name)
	{
		// The live, active object with that name, one that takes touches first.
		GameObject[] found = Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).ToArray();
		// Several objects may share a name; one with an enabled Collider2D wins, else the first
		// one found, and null comes back when none match.
		return found.FirstOrDefault(g => g.GetComponent<Collider2D>() != null && g.GetComponent<Collider2D>().enabled) ?? found.FirstOrDefault();
	}

	/// <summary>
	/// Holds the pointer for one frame, then for a drag moves it over ten frames in equal parts (dy
	/// 2 gives +0.2, +0.4 up to +2.0), releases at the end point and runs two more frames: a tap
	/// takes 3 frames, a drag 13.
	/// </summary>
	static void Press(Vector3 at, float dy)
	{
		Host.SetPointer(at.x, at.y, true);
		Frames(1);
		for (int i = 1; i <= 10 && dy != 0; i++) {
			Host.SetPointer(at.x, at.y + dy * i / 10, true);
			Frames(1);
		}
		Host.SetPointer(at.x, at.y + dy, false);
		Frames(2);
	}

	/// <summary>
	/// An object with no Renderer counts as visible.
	/// </summary>
	static bool Visible(GameObject g)
	{
		Renderer r = g.GetComponent<Renderer>();
		return r == null || r.enabled;
	}

	// The number a SpriteFont shows, read back from its digit sprites, left to right.
	static string Digits(SpriteFont font)
	{
		// Skips the font's own renderer and blank slots, then orders by world x, so digit sprites
		// named "1" at x 0 and "2" at x 0.3 read "12".
		return string.Concat(font.GetComponentsInChildren<SpriteRenderer>()
			.Where(r => r.gameObject != font.gameObject && r.sprite != null)
			.OrderBy(r => r.transform.position.x).Select(r => r.sprite.name));
	}

	/// <summary>
	/// Prefixes the parent's name so repeated names, such as each ranking cell's Score, read as
	/// RankingCell3/Score.
	/// </summary>
	static string Label(Component c)
	{
		return (c.transform.parent != null ? c.transform.parent.name + "/" : "") + c.name;
	}

	/// <summary>
	/// Prints the scene and game state, then visible non-empty texts, visible sprite numbers,
	/// clickable names and the clips that can be heard.
	/// </summary>
	static void Screen()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName + ", state: " + quadelia.GameManager.getGameState());
		foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>()) {
			if (Visible(t.gameObject) && t.text != "") { Console.WriteLine("text " + Label(t) + ": " + t.text); }
		}
		foreach (SpriteFont f in Object.FindObjectsOfType<SpriteFont>()) {
			if (Visible(f.gameObject)) { Console.WriteLine("number " + Label(f) + ": " + Digits(f)); }
		}
		// A collider counts as a button when it is enabled, on a visible object, and carries a
		// GUI_Button or a behaviour with an instance OnMouseDown of any access; a repeated name
		// prints once.
		IEnumerable<string> buttons = Object.FindObjectsOfType<Collider2D>()
			.Where(c => c.enabled && Visible(c.gameObject) && c.GetComponents<MonoBehaviour>().Any(m => m is c03t05.GUI_Button || m.GetType().GetMethod("OnMouseDown",
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null))
			.Select(c => c.name).Distinct();
		Console.WriteLine("buttons: " + string.Join(", ", buttons));
		foreach (string manager in new[] { "BGMManager", "SEManager" }) {
			GameObject m = GameObject.Find(manager);
			// A missing manager lists nothing; a source counts only when playing, with a clip,
			// volume above zero and not muted.
			IEnumerable<string> playing = m == null ? new string[0] : m.GetComponentsInChildren<AudioSource>()
				.Where(a => a.isPlaying && a.clip != null && a.volume > 0 && !a.mute).Select(a => a.clip.name).Distinct();
			Console.WriteLine(manager + " playing: " + string.Join(", ", playing));
		}
	}

	/// <summary>Carries out one command line; false when it says quit.</summary>
	public static bool Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped without an echo.
		if (w.Length == 0 || w[0].StartsWith("#")) { return true; }
		Console.WriteLine("> " + line.Trim());
		try {
			return Run(w);
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			Console.WriteLine("bad command: " + line.Trim());
			return true;
		}
	}

	static bool Run(string[] w)
	{
		float f;
		switch (w[0]) {
		case "quit":
			return false;
		case "wait":
			// Seconds round to whole frames: 0.25 gives 15, anything under 1/120 s gives none.
			Frames((int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / Frame));
			break;
		case "lag":
			// One or more steps of the given length, the count defaulting to 1, then one normal
			// frame: "lag 0.5 3" steps 0.5 s three times.
			for (int i = w.Length > 2 ? int.Parse(w[2]) : 1; i > 0; i--) { Host.Step(float.Parse(w[1], CultureInfo.InvariantCulture)); }
			Frames(1);
			break;
		case "tap":
		case "drag":
			// Two numeric arguments make tap a screen point; otherwise the first argument names an
			// object.
			if (w[0] == "tap" && w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) {
				Press(new Vector3(f, float.Parse(w[2], CultureInfo.InvariantCulture)), 0);
				break;
			}
			GameObject target = Named(w[1]);
			if (target == null) { Console.WriteLine("no object named " + w[1]); break; }
			// A drag's second argument is the vertical offset added to the object's screen point.
			Press(Host.ScreenPointOf(target), w[0] == "drag" ? float.Parse(w[2], CultureInfo.InvariantCulture) : 0);
			break;
		case "type":
			// Rejoins the words with single spaces, so runs of spaces shrink to one.
			Host.Type(string.Join(" ", w.Skip(1)));
			Frames(1);
			break;
		case "answer":
			// Any word other than yes or cancel answers OTHER.
			PopupUtility.Answer(w[1] == "yes" ? PopupUtility.RESULT.YES : w[1] == "cancel" ? PopupUtility.RESULT.CANCEL : PopupUtility.RESULT.OTHER);
			Frames(1);
			break;
		case "headphones":
			// The flag is set on every platform; only on Android is the matching message also sent
			// to SoundEnvInterface.
			MusicPlayerInterface.headPhonePlugged = w[1] == "in";
			if (Application.platform == RuntimePlatform.Android) {
				GameObject.Find("SoundEnvInterface").SendMessage(w[1] == "in" ? "OnHeadPhonePluggedIn" : "OnHeadPhonePluggedOut");
			}
			Frames(1);
			break;
		case "music":
			MusicPlayerInterface.musicPlaying = w[1] == "on";
			Frames(1);
			break;
		case "volume":
			MusicPlayerInterface.osVolume = float.Parse(w[1], CultureInfo.InvariantCulture);
			if (Application.platform == RuntimePlatform.Android) { GameObject.Find("SoundEnvInterface").SendMessage("OnVolumeButtonPressed"); }
			Frames(1);
			break;
		case "platform":
			// Unrecognized names fall back to LinuxPlayer; no frame runs.
			Host.SetPlatform(w[1] == "iphone" ? RuntimePlatform.IPhonePlayer : w[1] == "android" ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer);
			break;
		case "app":
			// Any word other than pause resumes.
			Host.SendApplicationPause(w[1] == "pause");
			Frames(1);
			break;
		case "screen":
			Screen();
			break;
		default:
			Console.WriteLine("unknown command: " + string.Join(" ", w));
			break;
		}
		return true;
	}

	/// <summary>Hands the device's outputs to the console, registers the start and loads "Logo".</summary>
	public static void Start()
	{
		// The output hooks are set before loading, so popups, tweets and URLs from the first scene
		// already print.
		Host.OpenedURL = url => Console.WriteLine("opened URL: " + url);
		PopupUtility.onOpen = (title, message, yes) => Console.WriteLine("popup: " + title + " / " + message + " [" + yes + "]");
		TwitterUtility.onTweet = text => Console.WriteLine("tweet: " + text);
		Scenes.Register();
		Host.LoadScene("Logo");
	}

	static void Main()
	{
		Start();
		string line;
		// Stops at the end of input or at quit.
		while ((line = Console.ReadLine()) != null && Run(line)) { }
	}
}
