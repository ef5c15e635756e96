using UnityEngine;


/// <summary>
/// Sound interface
/// Scene -> Sound
/// ゲーム->サウンドへの問い合わせインターフェース
/// Interfaces for another scripts.
/// to use ->Sound.*;
/// </summary>
public static class Sound
{
	/// <summary>
	/// These are read once, the first time Sound is accessed, so the managers must exist by then.
	/// </summary>
	public static SoundManager Master  = Singleton<SoundManager>.Instance;
	public static BGMManager   BGM     = Singleton<BGMManager>.Instance;
	public static SEManager    SE      = Singleton<SEManager>.Instance;
	public static class BGMList
	{
		public static string STAGE  	      = "m01_stage_rain_intro_loop_sus";
	}
}
