// Stands in for the iOS music-player plug-in: the device state that it reads is set by the host.
public static class MusicPlayerInterface {
	public static bool	headPhonePlugged	= false;
	public static float	osVolume			= 1f;
	public static bool	musicPlaying		= false;

	public static bool IsHeadPhonePlugged() {
		return headPhonePlugged;
	}

	public static float GetOSVolume() {
		return osVolume;
	}

	public static bool IsMusicPlaying() {
		return musicPlaying;
	}
}
