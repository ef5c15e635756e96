using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's and the game's statics are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with an empty scene and empty PlayerPrefs in a temporary file, and fails on any
/// exception that a message threw.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".txt");

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", PrefsPath);
		Host.Reset();
		PlayerPrefs.DeleteAll();
		MusicPlayerInterface.headPhonePlugged = MusicPlayerInterface.musicPlaying = AndroidInterface.hasAudioFocus = false;
		MusicPlayerInterface.osVolume = 1;
	}

	/// <summary>Starts the game as the host does and waits through the logos to the title.</summary>
	protected static void Launch()
	{
		Start();
		Program.Run("wait 6");
	}

	/// <summary>Starts the game as the host does and runs frames until the game scene is loaded.</summary>
	protected static void Load()
	{
		Start();
		while (Application.loadedLevelName != "submit_Launchar_tate") { Program.Frames(1); }
	}

	/// <summary>Launch, then the start button: the main game runs.</summary>
	protected static void Play()
	{
		Load();
		Program.Run("wait 2.5");
		Program.Run("tap StartButton");
	}

	/// <summary>
	/// Starts as a new process would: Sound keeps the managers it first found, a test's world ago,
	/// and GameManager starts the rain and title music on the process's first frame only, so both
	/// are set anew as soon as the game scene is built, before its Awake and Start.
	/// </summary>
	static void Start()
	{
		typeof(quadelia.GameManager).GetField("first", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		Program.Start();
		var build = typeof(Scenes).GetMethod("BuildGame", BindingFlags.NonPublic | BindingFlags.Static).CreateDelegate<Action>();
		Host.RegisterScene("submit_Launchar_tate", () =>
		{
			build();
			Sound.Master = Singleton<SoundManager>.Instance;
			Sound.BGM = Singleton<BGMManager>.Instance;
			Sound.SE = Singleton<SEManager>.Instance;
		});
	}

	/// <summary>Carries out host commands and returns what they printed.</summary>
	protected static string Say(params string[] commands)
	{
		var output = new StringWriter();
		var was = Console.Out;
		Console.SetOut(output);
		try {
			foreach (var command in commands) { Program.Run(command); }
		} finally {
			Console.SetOut(was);
		}
		return output.ToString();
	}

	public void Dispose()
	{
		var thrown = Host.Exceptions.ToArray();
		Host.Reset();
		File.Delete(PrefsPath);
		Assert.Empty(thrown);
	}
}
