/*
 * Root of the sound hierarchy, holding the BGM and SE managers as children. SEManager.calcVolume
 * reads SoundVolume every frame as the overall weight. One instance is kept across scene loads,
 * and StopAllSound stops both managers.
 */
using UnityEngine;
/// <summary>
/// 子にSEManagerとBGMManagerを持つ
/// SEManagerは子階層にAudioSourceを持ち、そこにSEをPlayさせる構造
/// 常に音量を監視できるように、Soundmanagerを用意した
/// チャンネルやトラックといった概念は無い
/// 
/// VolumeはSEManagerに持たせるように
/// </summary>

public class SoundManager : Singleton<SoundManager>
{

	public BGMManager bgmManager;
	public SEManager  seManager ;
	[Range(0,1.0f)]
	public float SoundVolume = 1.0f;										//SEとBGM全体の重み付け
	
	/// <summary>
	/// Finds the child managers by exact GameObject name and ignores other children. StopAllSound
	/// needs both fields set, either here or in the inspector.
	/// </summary>
	public void setStart()
	{
		for(int i=0;i<transform.childCount;i++)
		{
			GameObject childObj = transform.GetChild(i).gameObject;
			if(childObj.name=="BGMManager")
			{
				bgmManager	= childObj.GetComponent<BGMManager>();
			}
			if(childObj.name=="SEManager")
			{
				seManager = childObj.GetComponent<SEManager>();
			}
		}
	}
	
	public void Awake()
	{
		if(this != Singleton<SoundManager>.Instance)
		{
            Debug.Log("SoundManager.cs Awake() : SoundManager is already instantiated.");
			Destroy(this);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start ()
	{//アタッチしたら1回だけ動く、Instantiateで生成された子供は独自にAwakeとStartが動く
	}
	
	public void Update()
	{
		if( Input.GetKeyDown(KeyCode.Q))
		{
		}
	}
	public void StopAllSound()
	{
		bgmManager.stopAllBGM();
		seManager.stopAllSE();
	}
	
}
