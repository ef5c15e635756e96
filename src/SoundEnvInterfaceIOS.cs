/*
 * Polls iOS audio state every frame and turns changes into admin-mute calls on SoundEnvInterface.
 * Each frame's readings of headphones, OS volume and other-app music are compared with the
 * previous frame's to find edges. Other music starting mutes BGM, and it stopping unmutes BGM
 * unless a headphone unplug is pending. Unplugging mutes everything, and a later volume change
 * clears that pending unplug and unmutes. After a resume, polling is held for a fixed number of
 * frames before BGM is restored.
 */
using UnityEngine;

/// <summary>
/// Sound env interface IOS.
/// 
/// SoundManagerにアタッチ
/// 
/// </summary>
public class SoundEnvInterfaceIOS : MonoBehaviour {
	
	/// <summary>
	/// The previous-frame readings start from values taken when the component is constructed, so
	/// the first Update reacts only to changes since then.
	/// </summary>
	bool isHeadPhoneInOld       = MusicPlayerInterface.IsHeadPhonePlugged();
	float osVolumeOld      = MusicPlayerInterface.GetOSVolume();
	bool isMusicPlayingOld = MusicPlayerInterface.IsMusicPlaying();
	const float volumeDelta=0.01f;
	/// <summary>
	/// WaitPauseTime releases on the frame its counter first exceeds this value, which is the 16th
	/// frame after resuming.
	/// </summary>
	const float pauseWaitFrame=15.0f;
	
	int timerFrame = 0;
	bool isHeadPhonePluggedOut = false;
	bool isHeadPhonePluggedIn  = false;
	bool isOSVolumeChanged     = false;
	bool isHomePauseReturn     = false;
	bool isHomePauseMute     = false;
	public bool IsOtherAppMusicOn(){
		return MusicPlayerInterface.IsMusicPlaying ();
	}
	public bool IsHeadPhoneIn(){
		return MusicPlayerInterface.IsHeadPhonePlugged();
	}
	/// <summary>
	/// Read-and-clear flag: it returns true once after an unplug and false afterwards, so the
	/// volume branch in Update unmutes only once.
	/// </summary>
	bool IsHeadPhonePluggedOut(){
		bool ret = isHeadPhonePluggedOut;
		if(ret)
		{
			isHeadPhonePluggedOut = false;
		}
		return ret;}//一度取り出し処理を行ってない時はfalseを返す感じ
	bool IsHeadPhonePluggedIn(){	bool ret = isHeadPhonePluggedIn;
		isHeadPhonePluggedIn = false;
		return ret;}  //一度取り出し処理を行ってない時はtrueを返す感じ
	public bool IsOSVolumeChanged(){bool ret = isOSVolumeChanged;
		isOSVolumeChanged =false;
		return ret;}  //一度シーンチェンジを行ってない時はtrueを返す感じ
	// Use this for initialization
	void Awake(){
		// The count includes this instance, so a second copy brought in by a scene load destroys
		// its whole GameObject.
		if(FindObjectsOfType<SoundEnvInterfaceIOS>().Length >= 2) {
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad (this);
	}
	
	void Start () {
		if(IsOtherAppMusicOn())//他のミュージックが流れている状態であれば，起動時に強制的にBGMを止める
		{
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Application.platform != RuntimePlatform.IPhonePlayer){	return ;}
		//アプリが一時停止状態から復帰直後はアプリオフフラグを誤認識するのでBGMをscript的にオフにしてミュート判定をfalseにする
		if(isHomePauseReturn)
		{
			WaitPauseTime();
			return ;
		}
		
		
		bool isHeadPhoneIn = MusicPlayerInterface.IsHeadPhonePlugged();
		float osVolume = MusicPlayerInterface.GetOSVolume();
		bool isMusicPlaying= MusicPlayerInterface.IsMusicPlaying();
		
		if(isMusicPlaying && !isMusicPlayingOld){
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(true);
			gameObject.GetComponent<SoundEnvInterface>().SoundSEMute(false);
			Debug.Log ("Mute!!App");
		}
		if(!isMusicPlaying && isMusicPlayingOld && !isHeadPhonePluggedOut){
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(false);
			Debug.Log ("MuteOff!!App");
		}
		if(isHeadPhoneIn && !isHeadPhoneInOld&&!isMusicPlaying){
			isHeadPhonePluggedIn = true;
			Debug.Log("HeadPhonePluggedIn!!");
			gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(false);
			isHeadPhoneInOld= isHeadPhoneIn;
			osVolumeOld     = osVolume;
			isMusicPlayingOld = isMusicPlaying;
		}
		else if(!isHeadPhoneIn && isHeadPhoneInOld){
			isHeadPhonePluggedOut = true;
			Debug.Log("HeadPhonePluggedOut!!");
			gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(true);
			isHeadPhoneInOld= isHeadPhoneIn;
			osVolumeOld     = osVolume;
			isMusicPlayingOld = isMusicPlaying;
		}else if(Mathf.Abs(osVolume - osVolumeOld) > volumeDelta){
			isOSVolumeChanged = true;
			Debug.Log("VolumeChanged!!");
			if(IsHeadPhonePluggedOut() && !isMusicPlaying){
				Debug.Log("Mute Off!!");
				gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(false);
			}
		}
		
		isHeadPhoneInOld= isHeadPhoneIn;
		osVolumeOld     = osVolume;
		isMusicPlayingOld = isMusicPlaying;
	} 
	
	/// <summary>
	/// BGM is restored only if no other app is playing music and BGM was not already admin-muted
	/// when the pause began.
	/// </summary>
	void WaitPauseTime()
	{
		timerFrame++;//アプリポーズ時のフリッカー対策 ポーズOFF後、一定時間BGMをオフする
		if(timerFrame > pauseWaitFrame){
			isHomePauseReturn = false;
			timerFrame = 0;
			if(!IsOtherAppMusicOn()&&!isHomePauseMute){
				gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(false);
			}
		}
	}
	
	/// <summary>
	/// Pause calls during the post-resume wait are ignored. On pause, the current BGM admin mute is
	/// saved before BGM is forced to mute.
	/// </summary>
	public void OnApplicationPauseAdd(bool pause)
	{
		if(Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return ;
		}
		if(isHomePauseReturn)
		{
			return ;
		}
		if(pause)
		{	isHomePauseMute = gameObject.GetComponent<SoundEnvInterface>().GetBGMMute();
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(true);
			
		}
		else{
			isHomePauseReturn = true;
		}
	}
}
