/*
 * Forwards admin-mute requests and queries to the BGM and SE manager singletons. It does nothing,
 * or returns false, when a manager is absent. OnApplicationPauseAdd hands pause events to the iOS
 * or Android component on the same object, chosen by the running platform.
 */
using UnityEngine;

/// <summary>
/// Sound env interface.
/// SoundManagerにアタッチする事で，以下インターフェースも利用可能
/// シーン毎の音量調整クラスってイメージ
/// </summary>

public class SoundEnvInterface : MonoBehaviour
{
	public bool GetBGMMute(){
		if(Singleton<BGMManager>.Instance != null)
		{
			return Singleton<BGMManager>.Instance._GetAdminMute();
		}
		return false;
	}
	public bool GetSEMute(){
		if(Singleton<SEManager>.Instance != null)
		{
			return Singleton<SEManager>.Instance._GetAdminMute();
		}
		return false;
	}
	
	public void SoundBGMMute(bool mute){
		if(Singleton<BGMManager>.Instance != null)
		{
			Singleton<BGMManager>.Instance._SetAdminMute(mute);
		}
	}
	public void SoundSEMute(bool mute){
		
		if(Singleton<SEManager>.Instance!= null)
		{
			Singleton<SEManager>.Instance._SetAdminMute(mute);
		}
	}
	public void SoundAllMute(bool mute){
		SoundBGMMute(mute);
		SoundSEMute(mute);
	}
	/// <summary>
	/// On iPhone or Android, the matching platform component must be on this GameObject.
	/// </summary>
	public void OnApplicationPauseAdd(bool pause)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			gameObject.GetComponent<SoundEnvInterfaceIOS>().OnApplicationPauseAdd(pause);
		}
		if(Application.platform == RuntimePlatform.Android)
		{
			gameObject.GetComponent<SoundEnvInterfaceAndroid>().OnApplicationPauseAdd(pause);
		}
	}
}
