/*
 * Plays sound effects from the AudioSource on each child of this object, indexing children by
 * position and finding them by clip name. Start builds one SE record per child from the per-index
 * inspector arrays. For children with a parallel limit, it also clones the child into a ring of
 * extra sources that playSE rotates through. Each Update runs sample looping, then the fade steps,
 * which only change EditorVolume, then calcVolume, which writes final volumes to the sources.
 * Coroutines stop, fade or restart ring slots over several frames, and lock each slot while they
 * run so calcVolume leaves its volume alone.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// SoundManagerの子オブジェクトにこのスクリプトをAdd Componentすることで利用可能。
/// 子階層のAudioSourceをSEとして鳴らす。
/// </summary>
public class SEManager : Singleton<SEManager>
{
	public int childNum;										//このインスタンスのSEの数
	public SE[] SEData;											//裏の共通データ宣言
	/// <summary>
	/// Runtime state for one child source. The arrays inside are shared references, so a copy
	/// passed to a coroutine still locks and drives the same clones as the entry in SEData.
	/// </summary>
	public struct SE
	{
		public float fadeInTime;
		public float fadeOutTime;
		public bool fadeInFlag;
		public bool fadeOutFlag;
		public float targetVolume;
		public float firstVolume;
		public float initVolume;
		public bool isPlaying;
		public string name;
		public GameObject audioObject;
		public AudioSource audio;
		/// <summary>
		/// These three arrays hold one entry per clone, with length EditorParallelPlayLimit for
		/// that child; parallelIndex is the next ring slot playSE will hand out.
		/// </summary>
		public GameObject[] parallelObject;
		public AudioSource[] parallelPlay;
		public bool[] parallelLock;
		public int  parallelIndex;
		public bool isSampleLoop;
		public int introSamples;
		public int loopSamples;
	}
	
	/// <summary>
	/// Size of every Editor* array, so only the first this-many children have inspector settings by
	/// index.
	/// </summary>
	private static int childMaxNumSE = 50;
	public int getChildMax() { return childMaxNumSE; }
	[Range(0,1.0f)]
	public float SEVolume = 1.0f;											//サウンド全体の重み付け
	/// <summary>
	/// muteVolume and adminMuteVolume are each 0 or 1 and multiply into every source volume in
	/// calcVolume. Start sets both to 1.
	/// </summary>
	private float muteVolume;

	private bool isMute = false;

	public bool GetMute()
	{
		return isMute;
	}

    /// <summary>
    /// This mute is independent of the admin mute; sound is heard only while both are off.
    /// </summary>
    public void SetMute(bool isMute)
	{
		this.isMute= isMute;
		if(isMute)
		{
			muteVolume = 0.0f;
		}
		else
		{
			muteVolume = 1.0f;
		}
	}

	private float adminMuteVolume;

	private bool isAdminMute = false;

	public bool _GetAdminMute()
	{
		return isAdminMute;
	}
	
    /// <summary>
    /// Called through SoundEnvInterface for headphone, pause and other-music events. It stacks with
    /// SetMute rather than replacing it.
    /// </summary>
    public void _SetAdminMute(bool isAdminMute)
	{
		this.isAdminMute= isAdminMute;
		if(isAdminMute)
		{
			adminMuteVolume = 0.0f;
		}
		else
		{
			adminMuteVolume = 1.0f;
		}
	}
	
	/// <summary>
	/// Per-child settings indexed by child position, not by name. EditorVolume also holds the live
	/// per-effect volume that the fades and setVolume change and calcVolume reads. EditorFadeName
	/// is a separate key, used only by getFadeInTime and getFadeOutTime.
	/// </summary>
	public float[] EditorVolume = new float[childMaxNumSE];					//各SEのインスペクターからイジる部分
	public string[] EditorFadeName = new string[childMaxNumSE];
	public float[] EditorFadeIn = new float[childMaxNumSE];						//Editでいじる変数
	public float[] EditorFadeOut = new float[childMaxNumSE];
	public bool[] IsParallelPlayLimited = new bool[childMaxNumSE];
	public int[] EditorParallelPlayLimit = new int[childMaxNumSE]; 
	public bool[] EditorLoopFlag = new bool[childMaxNumSE];						//フレームでループフラグ
	public int[] EditorIntroSample  = new int[childMaxNumSE];						//音のサンプル位置指定
	public int[] EditorLoopSample  = new int[childMaxNumSE];
	
	
	/// <summary>
	/// Keeps only the instance that Singleton&lt;SEManager&gt;.Instance reports. Any other copy
	/// removes its own component, and the kept one survives scene loads together with its
	/// GameObject.
	/// </summary>
	public void Awake()
	{
		if(this != Singleton<SEManager>.Instance)
		{
            Debug.Log("SEManager.cs Awake() : SEManager is already instantiated.");
			Destroy(this);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}
		
	void Start()
	{
		muteVolume = 1.0f;
		adminMuteVolume = 1.0f;

		// Every child needs an AudioSource with a clip. Lookups compare against clip.name, and
		// those that return stop at the first match, so clip names should be distinct.
		childNum = transform.childCount;	//子オブジェクトの数
		SEData = new SE[childNum];
		int j=0;
		for(int i=0;i<childNum;i++)
		{
			initSE(ref SEData[i]);
			SEData[i].audioObject = transform.GetChild(i).gameObject;
			SEData[i].audio = SEData[i].audioObject.GetComponent<AudioSource>();
			SEData[i].name = SEData[i].audio.clip.name;
			// Captured here so initVolume(name) can later restore EditorVolume after fades or
			// setVolume.
			SEData[i].initVolume  = EditorVolume[i];
			SEData[i].audio.playOnAwake = false;
			SEData[i].audio.Stop();
			SEData[i].isSampleLoop = EditorLoopFlag[i];
			SEData[i].introSamples = EditorIntroSample[i];
			SEData[i].loopSamples = EditorLoopSample[i];
			
			if(IsParallelPlayLimited[i])
			{
				
				SEData[i].parallelObject = new GameObject[EditorParallelPlayLimit[i]];
				SEData[i].parallelPlay    = new AudioSource[EditorParallelPlayLimit[i]];
				SEData[i].parallelLock    = new bool[EditorParallelPlayLimit[i]];
				SEData[i].parallelIndex   = 0;
				// All clones are instantiated before any is parented. Instantiating audioObject
				// after earlier clones became its children would copy those clones along with it.
				for(j=0;j<EditorParallelPlayLimit[i];j++)
				{
					SEData[i].parallelObject[j] = Instantiate(SEData[i].audioObject) as GameObject;
					SEData[i].parallelPlay[j] = SEData[i].parallelObject[j].GetComponent<AudioSource>();
					SEData[i].parallelPlay[j].playOnAwake = false;
					SEData[i].parallelPlay[j].Stop();
					SEData[i].parallelLock[j] = false;
				}
				for(j=0;j<EditorParallelPlayLimit[i];j++)
				{
					SEData[i].parallelObject[j].transform.parent = SEData[i].audioObject.transform;
				}
			}
		}
	}
	
	/// <summary>
	/// Resets only fade and play state; name, sources, ring data and loop settings are kept, so
	/// stopSE can call it on a live entry.
	/// </summary>
	void initSE(ref SE data){
		data.fadeInTime       = 0.0f;
		data.fadeOutTime      = 0.0f;
		data.fadeInFlag       = false;
		data.fadeOutFlag      = false;
		data.targetVolume     = 0.0f;
		data.firstVolume      = 0.0f;
		data.isPlaying        = false;
	}
	/// <summary>
	/// The fade steps change EditorVolume before calcVolume runs, so new fade values reach the
	/// sources in the same frame.
	/// </summary>
	void Update()
	{
		sampleLoop();
		fadeIn();
		fadeOut();
		
		calcVolume();
	}
	
	/// <summary>
	/// Once the play head passes introSamples + loopSamples, it is moved back by one loop length.
	/// With intro 1000 and loop 44100, a position of 45200 becomes 1100, so the loop body repeats
	/// without the intro. Only the main source is checked, not the ring clones.
	/// </summary>
	public void sampleLoop()
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].isSampleLoop&& SEData[i].audio.timeSamples > (SEData[i].introSamples + SEData[i].loopSamples))
			{
				SEData[i].audio.timeSamples-=SEData[i].loopSamples;
			}
		}
	}
	
	/// <summary>
	/// Uses the main source and ignores the call while it is already playing, so this effect never
	/// overlaps itself. An unknown name only logs an error.
	/// </summary>
	public void playSingleSE(string name, Vector3 position)
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				if(SEData[i].audio.isPlaying)
				{
					return ;
				}
				
				SEData[i].audio.gameObject.transform.position = position;
				SEData[i].audio.Play();
				SEData[i].isPlaying = true;
				return;
			}
		}
		Debug.LogError("There is NO sound file ["+name+"]");
	}

	public void playSingleSE(string name)
	{
		playSingleSE(name, transform.position);
	}

	/// <summary>
	/// Returns the ring slot used, or -1 when the effect has no parallel limit or the name is
	/// unknown. With a limit of 3, successive calls return 0, 1, 2, 0. That handle is what stopSE,
	/// fadeSE and updatePosition take to address one playing instance. Without a limit, PlayOneShot
	/// lets overlapping plays share the main source.
	/// </summary>
	public int playSE(string name, Vector3 position)
	{
		int re;
		int i;
		for(i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				if(IsParallelPlayLimited[i])
				{//並列再生制限付きの場合
					int parallelIndex = SEData[i].parallelIndex;
					re = parallelIndex;
					// The struct is copied before parallelIndex advances, so the coroutine reads
					// the slot just handed out.
					StartCoroutine("DenoisePlaySE",SEData[i]);
					SEData[i].isPlaying = true;
					SEData[i].parallelPlay[parallelIndex].transform.position = position;
					parallelIndex++;
					if(parallelIndex>=EditorParallelPlayLimit[i])
					{
						parallelIndex = 0;
					}
					SEData[i].parallelIndex = parallelIndex;
					return re;
				}
				SEData[i].audio.transform.position = position;
				SEData[i].audio.PlayOneShot(SEData[i].audio.clip);
				SEData[i].isPlaying = true;
				return -1;
			}
		}
		Debug.LogError("There is NO sound file ["+name+"]");
		return -1;
	}
	/// <summary>
	/// If the slot is locked by a running stop or fade, the request is dropped. A slot still
	/// sounding is halved in volume for one frame and then stopped before replaying, which softens
	/// the cut. calcVolume restores the volume once the lock clears.
	/// </summary>
	IEnumerator DenoisePlaySE(SE data)
	{
		int index = data.parallelIndex;
		if(!data.parallelLock[index])
		{
			data.parallelLock[index] = true;
			if(data.parallelPlay[index].isPlaying)
			{
				data.parallelPlay[index].volume *= 0.5f;
				yield return null;
				data.parallelPlay[index].volume = 0;
				data.parallelPlay[index].Stop();
			}
			data.parallelPlay[index].Play();
			data.parallelLock[index] = false;
		}
	}
	
	public int playSE(string name)
	{
		return playSE(name, transform.position);
	}
	
	/// <summary>
	/// The volume is written into EditorVolume, so it also applies to later plays until changed.
	/// </summary>
	public int playSE(string name, float volume)
	{
		setVolume(name,volume);
		return playSE(name);
	}

	public bool IsContainSE(string name)
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Stops the main source and resets its fade state, then starts a staged stop on every ring
	/// slot. An unknown name logs an error.
	/// </summary>
	public void stopSE(string name)
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				SEData[i].audio.Stop();
				SEData[i].isPlaying = false;
				initSE(ref SEData[i]);
				if(IsParallelPlayLimited[i]){
					for(int j=0;j<EditorParallelPlayLimit[i];j++)
					{
						StartCoroutine(DenoiseStopSE(SEData[i],j));
					}
				}
				return ;
			}
		}
		Debug.LogError("There is NO sound file ["+name+"]");
	}
	/// <summary>
	/// Touches only ring slots; for an effect without a parallel limit, or an unknown name, it does
	/// nothing.
	/// </summary>
	public void stopSE(string name,int handle){
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				if(IsParallelPlayLimited[i]){
					StartCoroutine(DenoiseStopSE(SEData[i],handle));
				}
			}
		}
	}
	/// <summary>
	/// The fade length comes from getFadeOutTime, keyed by EditorFadeName rather than clip name.
	/// When nothing matches, the length is 0 and the slot stops at once.
	/// </summary>
	public void fadeSE(string name,int handle){
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				if(IsParallelPlayLimited[i]){
					StartCoroutine(DenoiseFadeSE(SEData[i],handle,getFadeOutTime(name)));
				}
			}
		}
	}
	
	public void stopAllSE()
	{
		for(int i=0;i<childNum;i++)
		{
			SEData[i].audio.Stop();
			SEData[i].isPlaying = false;
			initSE(ref SEData[i]);
			if(IsParallelPlayLimited[i]){
				for(int j=0;j<EditorParallelPlayLimit[i];j++)
				{
					StartCoroutine(DenoiseStopSE(SEData[i],j));
				}
			}
		}
	}
	
	/// <summary>
	/// Waits until a running play or fade releases the slot's lock, then halves the volume for one
	/// frame before stopping.
	/// </summary>
	IEnumerator DenoiseStopSE(SE data, int index)
	{
		while(data.parallelLock[index])
		{
			yield return null;
		}
		data.parallelLock[index] = true;
		data.parallelPlay[index].volume *=0.5f;
		yield return null;
		data.parallelPlay[index].Stop();
		data.parallelLock[index] = false;
	}
	
	/// <summary>
	/// Ramps the volume linearly from its current value to zero. With fadeTime 0.5 and a start of
	/// 0.8, the volume is 0.4 after 0.25 s. With fadeTime 0 the loop never runs and the slot stops
	/// immediately.
	/// </summary>
	IEnumerator DenoiseFadeSE(SE data,int index,float fadeTime)
	{
		while(data.parallelLock[index])
		{
			yield return null;
		}
		data.parallelLock[index] = true;
		float befVol = data.parallelPlay[index].volume;
		float fadeTimeInv = 1.0f/fadeTime;
		float timer = fadeTime;
		while(timer>0.0f)
		{
			timer -= Time.deltaTime;
			data.parallelPlay[index].volume=timer*fadeTimeInv*befVol;
			yield return new WaitForEndOfFrame();
		}
		data.parallelPlay[index].Stop();
		data.parallelLock[index] = false;
	}
	
	public void initVolume(string name)
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				EditorVolume[i] = SEData[i].initVolume;
			}
		}
	}
	
	
	/// <summary>
	/// Takes effect only on entries marked playing. isPlaying is set by the play methods and
	/// cleared only by the stop methods, not when a clip ends.
	/// </summary>
	public void fadeInPrepare(string name,float firstVol,float targetVol, float fadeTime)
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				if(SEData[i].isPlaying){
					SEData[i].fadeInFlag      = true;
					SEData[i].fadeOutFlag     = false;
					SEData[i].targetVolume    = targetVol;
					SEData[i].firstVolume     = firstVol;
					SEData[i].fadeInTime      = fadeTime;
					EditorVolume[i]  = firstVol;
				}
			}
		}
	}
	
	/// <summary>
	/// Each frame adds (target - first) * deltaTime / fadeInTime. For first 0.2, target 1.0, 2 s
	/// and 0.016 s frames, that is 0.0064 per frame, reaching 1.0 after about 2 s. A target below
	/// the start gives a negative step, which is clamped to zero, so a fade-in only rises. The fade
	/// ends at the target or at 1.0, whichever comes first.
	/// </summary>
	public void fadeIn()
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].fadeInFlag)
			{
				if(SEData[i].fadeInTime <= 0.0f)
				{
					SEData[i].fadeInTime = 0.0f;
					EditorVolume[i] = SEData[i].targetVolume;
					
				}
				else 
				{
					float changeVol;
					changeVol = (SEData[i].targetVolume-SEData[i].firstVolume)*Time.deltaTime/SEData[i].fadeInTime;
					if(changeVol<0.0f)
					{
						Debug.Log("Error in FadeInFunction of SEManager");
						changeVol = 0.0f;
					}
					
					EditorVolume[i] +=changeVol;
				}
				
				if(EditorVolume[i] >= SEData[i].targetVolume)
				{//FadeinEnd
					EditorVolume[i] = SEData[i].targetVolume;
					SEData[i].targetVolume = 0.0f;
					SEData[i].fadeInFlag = false;
					return ;
				}
				else if(EditorVolume[i] >= 1.0f)
				{//Maxvolume
					EditorVolume[i] = 1.0f;
					SEData[i].targetVolume = 0.0f;
					SEData[i].fadeInFlag = false;
				}
			}
		}
	}
	
	/// <summary>
	/// force lets a fade start on an entry not marked playing.
	/// </summary>
	public void fadeOutPrepare(string name,float firstVol,float targetVol, float fadeTime,bool force=false)
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				if(SEData[i].isPlaying || force)
				{
					SEData[i].fadeOutFlag = true;
					SEData[i].fadeInFlag = false;
					SEData[i].targetVolume = targetVol;
					SEData[i].firstVolume = firstVol;
					SEData[i].fadeOutTime = fadeTime;
					EditorVolume[i] = firstVol;
				}
			}
		}
	}
	/// <summary>
	/// Mirrors fadeIn: steps are clamped so they never rise, and the fade ends at the target or at
	/// 0.
	/// </summary>
	public void fadeOut()
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].fadeOutFlag)
			{
				if(SEData[i].fadeOutTime <= 0.0f)
				{
					SEData[i].fadeOutTime = 0.0f;
					EditorVolume[i] = SEData[i].targetVolume;
				}
				else 
				{
					float changeVol;
					changeVol = (SEData[i].targetVolume-SEData[i].firstVolume)*Time.deltaTime/SEData[i].fadeOutTime;
					if(changeVol>0.0f)
					{
						Debug.Log("Error in FadeOutFunction of SEManager");
						changeVol = 0.0f;
					}
					EditorVolume[i] +=changeVol;
				}
				
				if(EditorVolume[i] <= SEData[i].targetVolume)
				{
					EditorVolume[i] = SEData[i].targetVolume;
					SEData[i].targetVolume = 0.0f;
					SEData[i].fadeOutFlag = false;
					return ;
				}
				else if (EditorVolume[i] <= 0.0f)
				{
					EditorVolume[i] = 0.0f;
					SEData[i].targetVolume = 0.0f;
					SEData[i].fadeOutFlag = false;
				}
			}
		}
	}
	/// <summary>
	/// Returns the stored per-effect volume, not the final source volume; an unknown name gives 0.
	/// </summary>
	public float getVolume(string name)
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				return EditorVolume[i];
			}
		}
		return 0.0f;
	}
	
	public void setVolume(string name, float vol)
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				EditorVolume[i] = vol;
			}
		}
	}
	
	public float getFadeInTime(string name)
	{
		for(int i=0;i<childNum;i++)
		{
			if(EditorFadeName[i] == name)
			{
				return EditorFadeIn[i];
			}
		}
		return 0.0f;
	}
	public float getFadeOutTime(string name)
	{
		for(int i=0;i<childNum;i++)
		{
			if(EditorFadeName[i] == name)
			{
				return EditorFadeOut[i];
			}
		}
		return 0.0f;
	}

	/// <summary>
	/// Final volume is SoundVolume × SEVolume × muteVolume × adminMuteVolume × EditorVolume; for
	/// example 0.8 × 0.5 × 1 × 1 × 0.6 = 0.24. The parent object must carry a SoundManager. Locked
	/// ring slots are skipped so a running stop, fade or restart keeps control of its own volume.
	/// </summary>
	public void calcVolume()
	{
		float parentVol = transform.parent.GetComponent<SoundManager>().SoundVolume;
		float volume = parentVol * SEVolume * muteVolume * adminMuteVolume;
		for(int i=0;i<childNum;i++)
		{
			SEData[i].audio.volume = volume*EditorVolume[i];
			if(IsParallelPlayLimited[i])
			{
				for(int j=0;j<EditorParallelPlayLimit[i];j++)
				{
					if(!SEData[i].parallelLock[j])
					{
						SEData[i].parallelPlay[j].volume = volume*EditorVolume[i];
					}
				}
			}
		}
		
	}
	
	public void updatePosition(string name,Vector3 pos)
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				if(SEData[i].isPlaying)
				{
					SEData[i].audio.transform.position = pos;
				}
			}
		}
	}
	
	/// <summary>
	/// The handle is used only when the entry is marked playing and the handle falls inside that
	/// effect's ring.
	/// </summary>
	public void updatePosition(string name,Vector3 pos,int handle)
	{
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
			{
				if(SEData[i].isPlaying)
				{
					if(IsParallelPlayLimited[i]&&EditorParallelPlayLimit[i]>handle &&handle >=0)
					{
						SEData[i].parallelPlay[handle].transform.position = pos;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the clip length in seconds, or -1 when no child has that name.
	/// </summary>
	public float getSoundLength(string name)
	{//指定サウンドの長さを得る
		for(int i=0;i<childNum;i++)
		{
			if(SEData[i].name == name)
				return SEData[i].audio.clip.length;
		}
		return -1.0f;
	}
}
