/*
 * Plays background music tracks, one for each child AudioSource of this object, and looks each one
 * up by its clip name. Start builds BGMData from the children and copies in settings from the
 * parallel Editor arrays, and index i refers to the same track in both. Each frame Update counts
 * beats, applies sample looping, then sets every AudioSource volume from the shared factors times
 * the track's EditorVolume, and only after that advances fades. Fades, setVolume and playBGM
 * change EditorVolume, so calcVolume carries the change to the AudioSource one Update later.
 */
using UnityEngine;

public class BGMManager: Singleton<BGMManager>
{
	/// <summary>
	/// Per-track runtime state. Because it is a struct, fields are written in place through
	/// BGMData[i]; a copy in a local would not write back, which is why initBGM takes it by ref.
	/// </summary>
	public struct BGM
	{
		public	int		bpmTempo;			// 135
		public	int		beatCnt;			// ループ有り時の現在拍数 0 ... 
		public	int		beatCntLoop;		// ループ無し時の現在拍数 0 ... 
		public	float	fadeInTime;
		public	float	fadeOutTime;
		public	bool	fadeInFlag;
		public	bool	fadeOutFlag;
		public	float	targetVolume;
		public	float	firstVolume;
		public	float	initVolume;
		public	bool	isPlaying;
		public	bool	isPause;
		public	string	name;
		public	GameObject	audioObject;
		public	AudioSource	audio;
		public	AudioSource	loop;
		// copy of AudioSource
		public	int		oldTimeSample;
		public	int		loopCnt;
		public	int		oldTimeSampleLoop;
		public	int		loopCntLoop;
		public	bool	isSampleLoop; //warning!! when it is true, you can only use SampleLoop().
		public	int		introSamples;
		public	int		loopSamples;
	}
	
	/// <summary>
	/// Not allocated here; Start reads it by child index, so the serialized array must have at
	/// least one entry per child.
	/// </summary>
	public bool[] EditorLoopFlag;
	public int[] EditorLoopAjust;

	[Range(0, 1)]
	public float BGMVolume = 1;
	/// <summary>
	/// Start indexes these arrays by child index, so the number of children must not exceed their
	/// length, which is 30 unless serialized data resizes them.
	/// </summary>
	public float[] EditorVolume = new float[childMaxNumBGM];
	public string[] EditorFadeName = new string[childMaxNumBGM];
	public float[] EditorFadeIn = new float[childMaxNumBGM];
	public float[] EditorFadeOut = new float[childMaxNumBGM];

	public int[] EditorBPM = new int[childMaxNumBGM];
	public int[] EditorBPMLoop = new int[childMaxNumBGM];
	public int[] EditorLoopPoint = new int[childMaxNumBGM];
	public int[] EditorLoopSamples = new int[childMaxNumBGM];

	public int[] EditorIntroSample = new int[childMaxNumBGM];
	public int[] EditorLoopSample = new int[childMaxNumBGM];

	public int childNum;
	public BGM[] BGMData;
	
	/// <summary>
	/// Static initializers run before any instance exists, so the instance array sizes above see
	/// 30.
	/// </summary>
	private static int childMaxNumBGM = 30;
	
	/// <summary>
	/// The two mute factors are either 0 or 1 and are multiplied into every volume; both stay 0
	/// until Start sets them to 1.
	/// </summary>
	float muteVolume;
	bool isMute;
	float adminMuteVolume;
	bool isAdminMute;
	
	#region const
	public	int	getChildMax()
	{
		return (childMaxNumBGM);
	}

	public	bool	GetMute()
	{
		return (isMute);
	}

	/// <summary>
	/// Only the factor changes here; the audible change comes with the next calcVolume in Update.
	/// </summary>
	public	void SetMute(bool isMute)
	{
		this.isMute = isMute;
		if(isMute){
			muteVolume = 0;
		}else{
			muteVolume = 1;
		}
	}

	public	bool	_GetAdminMute(){
		return (isAdminMute);
	}

	/// <summary>
	/// A second, independent mute factor; either factor at 0 silences every track.
	/// </summary>
	public	void _SetAdminMute(bool flag){
		isAdminMute = flag;
		
		if(isAdminMute){
			adminMuteVolume = 0;
		}else{
			adminMuteVolume = 1;
		}
	}
	#endregion
	
	
	#region Init/Update
	// Use this for initialization
	public void Awake ()
	{
		// BGMManager はインスタンスが1つしか作られないことを保証する
		if(this != Instance){
			// Destroy(this) removes only this duplicate component, not its GameObject.
			Debug.Log("BGMManager.cs Awake() : BGMManager is already instantiated.");

			// 2つ以上は許可しない
			Destroy(this);
			
			return;
		}
		
		// Keeps the whole object, including its child track sources, across scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	void Start()
	{
		muteVolume = 1;
		adminMuteVolume = 1;
	
		// The track count is fixed at Start; children added later are never seen.
		childNum = transform.childCount;
		
		BGMData = new BGM[childNum];
		
		for(int i=0; i<childNum; i++)
		{
			// initalize
			initBGM(ref BGMData[i]);

			// Get Audio
			BGMData[i].audioObject = transform.GetChild (i).gameObject;
			BGMData[i].audio = BGMData[i].audioObject.GetComponent<AudioSource>();
			// The clip name is the lookup key. With duplicate names, playBGM, stopBGM and the
			// getters act on the first match, while setVolume, pauseBGM and initVolume change
			// every match.
			BGMData[i].name	= BGMData[i].audio.clip.name;
			
			// set the name to editor
			EditorFadeName[i] = BGMData[i].audio.clip.name;
			
			// set the 1st volume
			BGMData[i].initVolume = EditorVolume[i];
			
			// タイトルコールでPlayするときに困るので一旦切る
			BGMData[i].audio.playOnAwake = false;
			
			// in case of playOnAwake, stop here.
			BGMData[i].audio.Stop();
			
			// insert to the data
			BGMData[i].bpmTempo = EditorBPM[i];
			
			BGMData[i].isSampleLoop = EditorLoopFlag[i];

			BGMData[i].introSamples = EditorIntroSample[i];
			BGMData[i].loopSamples = EditorLoopSample[i];
		}
	}
	
	/// <summary>
	/// Resets playback and fade state only; the source references, name, initVolume, BPM and loop
	/// settings are kept.
	/// </summary>
	void initBGM(ref BGM data)
	{
		// update parameter
		data.beatCnt = 0;
		data.beatCntLoop = 0;
		data.fadeInTime = 0.0f;
		data.fadeOutTime = 0.0f;
		data.fadeInFlag = false;
		data.fadeOutFlag = false;
		data.targetVolume = 0.0f;
		data.firstVolume = 0.0f;
		data.isPlaying = false;
		data.isPause = false;
		data.loopCnt = 0;
	}
	
	void Update()
	{
		//一フレームごとにUpdateする。
		for(int i = 0; i < childNum; i++){
			// beatCnt is refreshed only while the source plays, so a paused track keeps its last
			// count. Stopped tracks read 0 after initBGM.
			if(BGMData[i].audio.isPlaying){
				BGMData[i].beatCnt = CalcBeatCnt (BGMData[i].audio, EditorBPM[i]);
			}
		}
		
		// The volume is computed before the fades step, so a fade's new EditorVolume is heard one
		// frame later.
		sampleLoop();
		calcVolume();
		fadeIn();
		fadeOut();
	}
	#endregion
	
	#region loop
	public void sampleLoop()
	{
		//mp3は前後にデータが空白でくっついてくるのでイントロがない曲の場合にGameのProjectSettingからダウンサンプリングを選んで強引に合わす必要がある
		for(int i = 0; i < childNum; i++)
		{
			if(!BGMData[i].isSampleLoop) continue;
			// Once playback passes intro plus loop length, it jumps back by one loop, so the
			// section from introSamples to introSamples+loopSamples repeats; each jump is counted.
			if(BGMData[i].audio.timeSamples <= BGMData[i].introSamples + BGMData[i].loopSamples)continue;
			// Example: with introSamples 100000 and loopSamples 400000, a position of 500512
			// becomes 100512.
			BGMData[i].audio.timeSamples -= BGMData[i].loopSamples;
			BGMData[i].loopCnt++;
		}
	}

	private void loop()
	{
		//この2つのをうまく組み合わせるとpingpongが作れる
		//再生中 and loopならば
		for(int i = 0; i < childNum; i++)
		{
			// Same jump as sampleLoop, but driven by EditorLoopPoint and EditorLoopSamples and
			// only for sources that are playing with AudioSource.loop set.
			if(BGMData[i].audio.isPlaying && BGMData[i].audio.loop)
				if(BGMData[i].audio.timeSamples > EditorLoopPoint[i]+EditorLoopSamples[i])
				{
					BGMData[i].audio.timeSamples -= EditorLoopSamples[i];
					BGMData[i].loopCnt++;
				}
		}
	}
	#endregion
	
	#region play
	public void playBGM(string name)
	{
		for(int i = 0; i < childNum; i++)
		{
			if(BGMData[i].name == name)
			{
				// A paused track resumes from its paused position, and its volume is not reset.
				if(BGMData[i].isPause)
				{
					BGMData[i].isPlaying = true;
					BGMData[i].isPause = false;
					BGMData[i].audio.Play();
					return;
				}
				//  volume
				float globalVolume = transform.parent.GetComponent<SoundManager>().SoundVolume;
				
				// The same product of shared factors that calcVolume uses.
				float volume = globalVolume * BGMVolume * muteVolume * adminMuteVolume;
				
				//音量の参照先が記憶されないので入れる
				EditorVolume[i] = BGMData[i].initVolume;
				
				// Volume is set before Play so the first frame is not heard at a stale level. If
				// the track was already playing and not paused, it restarts from sample 0.
				BGMData[i].audio.volume = EditorVolume[i]*volume;
				BGMData[i].audio.timeSamples = 0;
				BGMData[i].audio.Play();
				BGMData[i].isPlaying = true;
				
				return;
			}
		}
		
		Debug.LogError("There is NO sound file [" + name + "]");
	}
	
	public	void	playBGM(string name, float vol){
		// The override goes into EditorVolume after playBGM has reset it to initVolume, and it
		// takes effect at the next calcVolume.
		playBGM(name);
		setVolume(name, vol);
	}
	
	public void stopAllBGM()
	{
		for(int i = 0; i < childNum; i++)
		{
			BGMData[i].audio.Stop();
			BGMData[i].isPlaying = false;
			// initBGM also clears isPause, so a later playBGM restarts from the beginning instead
			// of resuming.
			initBGM(ref BGMData[i]);
		}
	}
	
	public	void	stopBGM(string name){
		for(int i = 0; i < childNum; i++){
			if(BGMData[i].name == name){
				// stop
				BGMData[i].audio.Stop();
				BGMData[i].isPlaying = false;
				initBGM(ref BGMData[i]);
				return;
			}
		}
		
		Debug.LogError("There is NO sound file [" + name + "]");
	}
	
	public	void	pauseBGM(string name){
		for(int i = 0; i < childNum; i++){
			if(BGMData[i].name == name){
				if(BGMData[i].audio.isPlaying){
					BGMData[i].audio.Pause();
				}
				// isPause is set even when the source was not playing, so the next playBGM takes
				// the resume branch and skips the volume reset.
				BGMData[i].isPlaying = false;
				BGMData[i].isPause = true;
			}
		}
	}
	
	public void pauseAllBGM(){
		for(int i = 0; i < childNum; i++){
			BGMData[i].audio.Pause();
			BGMData[i].isPlaying = false;
			BGMData[i].isPause = true;
		}
	}
	
	//ここでParameterを初期化して今度はParameterから再生する  調整できるためだが冗長
	public	void	initVolume(string name){
		for(int i = 0; i < childNum; i++){
			if(BGMData[i].name == name){
				EditorVolume[i] = BGMData[i].initVolume;
			}
		}
	}
	#endregion
	
	#region fade
	public	void	fadeInPrepare(string name, float firstVol, float targetVol, float fadeTime){
		//再生中ならば
		for(int i = 0; i < childNum; i++){
			// Only tracks flagged isPlaying qualify, so a paused track is reported as not found.
			if(BGMData[i].name == name && BGMData[i].isPlaying){
				BGMData[i].fadeInFlag = true;
				BGMData[i].fadeOutFlag = false;
				BGMData[i].targetVolume = targetVol;
				BGMData[i].firstVolume = firstVol;
				BGMData[i].fadeInTime = fadeTime;
				// The start volume is applied at once, and any running fade-out is cancelled.
				EditorVolume[i] = firstVol;
				return;
			}
		}
		// 見つからなかったならエラー表示
		Debug.LogError("BGMManager.cs fadeinPrepare : Not found " + name);
	}
	
	public	void	fadeIn(){
		for(int i = 0; i < childNum; i++){
			if(BGMData[i].fadeInFlag == true){
				//fadeInTime = 0なら即時
				if(BGMData[i].fadeInTime <= 0){
					BGMData[i].fadeInTime = 0;
					EditorVolume[i] = BGMData[i].targetVolume;
				}else{
					// The fade is linear in seconds of Time.deltaTime. Example: first 0, target 1,
					// fadeTime 2 and a 0.016 s frame give a step of 0.008, about 125 frames.
					float eachStep = ((BGMData[i].targetVolume - BGMData[i].firstVolume) * Time.deltaTime ) / BGMData[i].fadeInTime;
					
					// A target below the start volume gives a negative step; none is taken, and
					// the check below ends the fade at the target.
					if(eachStep < 0)
					{
						Debug.Log("Error in FadeInFunction of BGMManager");
						eachStep = 0;
					}
					
					EditorVolume[i] += eachStep;
				}
				
				
				//音量が目標値を超えたら目標値に補正して終了
				if(EditorVolume[i] >= BGMData[i].targetVolume)
				{
					// targetVolume goes back to 0 once the fade ends.
					EditorVolume[i] = BGMData[i].targetVolume;
					BGMData[i].targetVolume = 0;
					BGMData[i].fadeInFlag = false;
					return;
				}else if(EditorVolume[i] >= 1.0f){
					EditorVolume[i] = 1.0f;
					BGMData[i].targetVolume = 0;
					BGMData[i].fadeInFlag = false;
				}
				
			}
		}
	}
	
	public	void	fadeOutPrepare(string name, float firstVol, float targetVol, float fadeTime){
		// 再生中ならば
		for(int i = 0; i < childNum; i++){
			// As with fadeInPrepare, only tracks flagged isPlaying qualify, and a running fade-in
			// is cancelled.
			if(BGMData[i].name == name && BGMData[i].isPlaying){
				BGMData[i].fadeOutFlag = true;
				BGMData[i].fadeInFlag = false;
				BGMData[i].targetVolume = targetVol;
				BGMData[i].firstVolume = firstVol;
				BGMData[i].fadeOutTime = fadeTime;
				EditorVolume[i] = firstVol;
				return;
			}
		}
		// 見つからなかったならエラー表示
		Debug.LogError("BGMManager.cs fadeOutPrepare : Not found " + name);
	}
	
	public	void	fadeOutAllBGM(){
		for(int i = 0; i < childNum; i++){
			if(BGMData[i].isPlaying){
				//フェードイン解除
				BGMData[i].fadeOutFlag = true;
				BGMData[i].fadeInFlag = false;
				BGMData[i].targetVolume = 0.0f;
				// Each playing track fades from its current volume to 0 over its own EditorFadeOut
				// seconds. The source keeps playing at 0 afterwards.
				BGMData[i].firstVolume = EditorVolume[i];
				BGMData[i].fadeOutTime = EditorFadeOut[i];
			}
		}
	}
	
	public	void	fadeOut(){
		for(int i = 0; i < childNum; i++){
			if(BGMData[i].fadeOutFlag == true){
				// fadeOutTime = 0なら即座に止まる
				if(BGMData[i].fadeOutTime <= 0){
					BGMData[i].fadeOutTime = 0;
					EditorVolume[i] = BGMData[i].targetVolume;
				}else{
					// Stepping down mirrors fadeIn; a target above the start ends the fade at the
					// target the same way.
					float eachStep = ((BGMData[i].targetVolume - BGMData[i].firstVolume) * Time.deltaTime ) / BGMData[i].fadeOutTime;
					if(eachStep > 0){
						Debug.Log("Error in FadeOutFunction of BGMManager");
						eachStep = 0;
					}
					EditorVolume[i] += eachStep;
				}
				
				// 音量が0以下なら0に補正して終了
				if(EditorVolume[i] <= BGMData[i].targetVolume){
					EditorVolume[i] = BGMData[i].targetVolume;
					BGMData[i].targetVolume = 0;
					BGMData[i].fadeOutFlag = false;
					return;
				}
				else if(EditorVolume[i] <= 0.0f){
					EditorVolume[i] = 0.0f;
					BGMData[i].targetVolume = 0;
					BGMData[i].fadeOutFlag = false;
				}
			}
		}
	}
	
	#endregion
	
	
	#region Volume
	public	float	getVolume(string name){
		for(int i = 0; i < childNum; i++){
			if(BGMData[i].name == name){
				// This is the per-track factor, not the final AudioSource volume, and an unknown
				// name returns 0 without a log.
				return EditorVolume[i];
			}
		}
		
		return 0;
	}
	
	public	void	setVolume(string name, float vol){
		for(int i = 0; i < childNum; i++){
			if(BGMData[i].name == name){
				EditorVolume[i] = vol;
			}
		}
	}
	
	//ほかでは使われてない エディター上だけで使ってるinfo取得関数
	public	float	getFadeInTime(string name){
		for(int i = 0; i < childNum; i++){
			// Matches on EditorFadeName, which Start fills from the clip names.
			if(EditorFadeName[i] == name){
				return EditorFadeIn[i];
			}
		}
		
		return 0;
	}
	
	public	float	getFadeOutTime(string name){
		for(int i = 0; i < childNum; i++){
			if(EditorFadeName[i] == name){
				return EditorFadeOut[i];
			}
		}
		
		return 0;
	}

	
	//外部用関数
	public	void	calcVolume(){
		//ゲーム設定のボリュームと当音源のボリュームを掛け合わせる
		float globalVolume = transform.parent.GetComponent<SoundManager>().SoundVolume;
		// Example: SoundVolume 0.8, BGMVolume 0.5 and both mutes off give 0.4; a track with
		// EditorVolume 0.5 then plays at 0.2. Every track is set, stopped or not.
		float aveVolume = globalVolume * BGMVolume * muteVolume * adminMuteVolume;
		for(int i = 0; i < childNum; i++){
			BGMData[i].audio.volume = aveVolume * EditorVolume[i];
		}
	}
	#endregion
	
	#region Beat
	//外部用関数
	public	int	GetLoopCount (string name)
	{
		for(int i = 0; i < childNum; i++){
			if(BGMData[i].name == name){
				return BGMData[i].loopCnt;
			}
		}

		Debug.Log ("!!! Not Found AudioSource : " + name);
		// An unknown name returns 1, unlike GetBeatCount.
		return 1;
	}
	
	//ループ無しで拍数を数える
	private	int	CalcBeatCnt (AudioSource audio, int bpm)
	{
		if (!audio.isPlaying) {
			return 0;
		}

		int beatCnt = 0;
		// Samples per beat equal frequency × 60 / bpm. Example: 44100 Hz at 135 bpm is 19600
		// samples, so timeSamples 98000 gives beat 5. A bpm of 0 makes this infinite and the count
		// 0.
		float samplingOfBeat = (audio.clip.frequency / (bpm / 60.0f));

		// Counts from the start of the clip, so after a sample loop jump the count drops back with
		// the position.
		beatCnt = (int)(audio.timeSamples / samplingOfBeat);
		
		return (beatCnt);
	}
	
	//外部用関数
	public	int	GetBeatCount (string name)
	{
		for(int i = 0; i < childNum; i++){
			if(BGMData[i].name == name){
				return BGMData[i].beatCnt;
			}
		}

		Debug.Log ("!!! Not Found AudioSource : " + name);
		// An unknown name returns -1.
		return -1;
	}
	#endregion
}
