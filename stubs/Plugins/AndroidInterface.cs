// Stands in for the Java bridge that takes and gives back Android's audio focus: it records
// what the game asked for, for the host and the tests to read.
using UnityEngine;

public class AndroidInterface : MonoBehaviour {
	public static bool	hasAudioFocus		= false;
	public static bool	javaInstanceDeleted	= false;

	// How many times the game asked the bridge to wait before reading the device again.
	public int	waitCount	= 0;

	public static void SetAudioForcus() {
		hasAudioFocus = true;
	}

	public static void RestoreAudioForcus() {
		hasAudioFocus = false;
	}

	public static void DeleteJavaInstatns() {
		javaInstanceDeleted = true;
	}

	public void StartWait() {
		waitCount++;
	}
}
