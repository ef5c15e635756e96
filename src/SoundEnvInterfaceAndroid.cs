/*
 * Ties Android audio-focus calls and device events to the admin mute. Pausing calls
 * RestoreAudioForcus, and resuming calls SetAudioForcus and StartWait. Unplugging headphones mutes
 * BGM and SE; plugging them in or pressing a volume button unmutes both. SoundEnvInterface and
 * AndroidInterface components must be on the same object.
 */
using UnityEngine;

public class SoundEnvInterfaceAndroid : MonoBehaviour {

	// Use this for initialization
	void Start () {
		AndroidInterface.SetAudioForcus();
	}
	
	public void OnApplicationPauseAdd(bool pause)
	{
		if(Application.platform != RuntimePlatform.Android)
		{
			return ;
		}
		if(pause)
		{
			AndroidInterface.RestoreAudioForcus();
		}else{
			AndroidInterface.SetAudioForcus();
			GetComponent<AndroidInterface>().StartWait();
		}
	}
	public void OnHeadPhonePluggedOut()
	{
		gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(true);
		GetComponent<AndroidInterface>().StartWait();
	}
	public void OnHeadPhonePluggedIn()
	{
		gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(false);
		GetComponent<AndroidInterface>().StartWait();
	}
	public void OnVolumeButtonPressed()
	{
		gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(false);
	}
	void OnDestroy()
	{
		AndroidInterface.DeleteJavaInstatns();
	}
}
