/*
 * Runs the game scene, or a bare GameScene without the title music, and checks the BGM and SE
 * managers. It reads them through the screen text, the AudioSources named after each clip and the
 * managers' volume getters. Heard follows what one manager reports after a list of commands, which
 * lets the platform tests track muting by other music, headphones and backgrounding. The rest
 * drive the managers directly: pause and stop, fades, the volume product, sample loops, parallel
 * slots and the rain's fade on the result screen.
 */
using System;
using System.Linq;
using System.Reflection;
using quadelia;
using UnityEngine;
using Xunit;

/// <summary>Sound (BGM and SE managers and the parts that drive them) and the platform sound.</summary>
public class SoundTests : GameTest
{
	const string Title = "m00_title_rain_intro_loop_sus", Stage = "m01_stage_rain_intro_loop_sus", Rain = "env_rain_s_w_01_lp",
		Water = "impact_hit_m_water_w_a_01_lp", Hold = "ui_touch_hold_w_a_01_lp", Game = "submit_Launchar_tate";

	/// <summary>
	/// The game scene from the start, its sound managers started, without the title music that
	/// GameManager plays on a process's first frame. Sound is pointed at this scene's managers, as
	/// Launch does.
	/// </summary>
	static void GameScene(Action<BGMManager, SEManager> inspector = null)
	{
		// Clears GameManager's private static first flag by reflection, so this load does not
		// start the title music.
		typeof(GameManager).GetField("first", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Scenes.Register();
		Host.LoadScene(Game);
		Sound.Master = Singleton<SoundManager>.Instance;
		Sound.BGM = Singleton<BGMManager>.Instance;
		Sound.SE = Singleton<SEManager>.Instance;
		// Runs before the first frame, so the edited inspector arrays are in place when the
		// managers start.
		inspector?.Invoke(Sound.BGM, Sound.SE);
		Program.Frames(1);
	}

	static void Wait(float seconds) { Program.Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

	/// <summary>What the screen command says the manager plays after the commands and a frame for the volumes.</summary>
	static string Heard(string manager, params string[] commands)
	{
		string said = Say(commands.Append("wait 0.02").Append("screen").ToArray());
		// Keeps the last line that starts with the manager name and " playing:", drops that prefix
		// (the name plus nine characters) and trims it. An empty result means nothing is playing.
		return said.Split('\n').Last(l => l.StartsWith(manager + " playing:")).Substring(manager.Length + 9).Trim();
	}

	static AudioSource Source(string clip) { return GameObject.Find(clip).GetComponent<AudioSource>(); }

	static SEManager.SE Se(string clip) { return Sound.SE.SEData.First(d => d.name == clip); }

	[Fact]
	public void The_title_plays_its_music_over_the_rain_and_the_start_button_changes_to_the_stage_music()
	{
		Launch();
		Assert.Equal(Title, Heard("BGMManager"));
		Assert.Equal(Rain, Heard("SEManager"));
		// Half a second after the tap the title music still plays; by 1.5 s the stage music has
		// taken over.
		Assert.Equal(Title, Heard("BGMManager", "tap StartButton", "wait 0.5"));
		Assert.Equal(Stage, Heard("BGMManager", "wait 1"));
		Assert.Equal(Rain, Heard("SEManager"));
	}

	[Fact]
	public void On_iPhone_other_music_headphones_and_backgrounding_mute_the_sound_and_their_end_restores_it()
	{
		Host.SetPlatform(RuntimePlatform.IPhonePlayer);
		Launch();
		// Other music playing mutes only the BGM; the rain SE goes on.
		Assert.Equal("", Heard("BGMManager", "music on"));
		Assert.Equal(Rain, Heard("SEManager"));
		Assert.Equal(Title, Heard("BGMManager", "music off"));
		// Plugging headphones in and then out mutes both managers until a volume press.
		Assert.Equal("", Heard("BGMManager", "headphones in", "headphones out"));
		Assert.Equal("", Heard("SEManager"));
		Assert.Equal(Title, Heard("BGMManager", "volume 0.5"));
		Assert.Equal(Rain, Heard("SEManager"));
		// Right after a resume the sound stays off; 0.4 s later the title music is back.
		Assert.Equal("", Heard("BGMManager", "app pause", "app resume", "wait 0.1"));
		Assert.Equal(Title, Heard("BGMManager", "wait 0.3"));
	}

	[Fact]
	public void On_Android_the_audio_focus_is_given_back_in_the_background_and_unplugged_headphones_mute()
	{
		Host.SetPlatform(RuntimePlatform.Android);
		Launch();
		// Launch takes the audio focus, a pause gives it up, and a resume takes it again.
		Assert.True(AndroidInterface.hasAudioFocus);
		Say("app pause");
		Assert.False(AndroidInterface.hasAudioFocus);
		Say("app resume");
		Assert.True(AndroidInterface.hasAudioFocus);
		Assert.Equal("", Heard("BGMManager", "headphones out"));
		Assert.Equal("", Heard("SEManager"));
		Assert.Equal(Title, Heard("BGMManager", "headphones in"));
		// Here a volume press brings the SE back even though the headphones are out.
		Assert.Equal(Rain, Heard("SEManager", "headphones out", "volume 0.5"));
		Assert.Equal(Title, Heard("BGMManager"));
	}

	[Fact]
	public void On_iPhone_music_muted_before_backgrounding_stays_muted_after_and_device_changes_wait_for_the_return()
	{
		Host.SetPlatform(RuntimePlatform.IPhonePlayer);
		MusicPlayerInterface.musicPlaying = true;
		Launch();
		Assert.Equal("", Heard("BGMManager"));
		Assert.Equal(Title, Heard("BGMManager", "music off"));
		Assert.Equal("", Heard("BGMManager", "headphones in", "headphones out", "app pause", "app resume", "wait 1"));
		// For a quarter second after the return the device is not read; a volume press then is acted on after.
		Assert.Equal("", Heard("BGMManager", "app pause", "app resume", "volume 0.5"));
		Assert.Equal(Title, Heard("BGMManager", "wait 0.3"));
	}

	[Fact]
	public void Bgm_pause_resumes_where_it_stopped_and_stop_plays_again_from_the_top_at_its_first_volume()
	{
		GameScene();
		var bgm = Sound.BGM;
		AudioSource title = Source(Title);
		bgm.playBGM(Title);
		Wait(1);
		bgm.setVolume(Title, 0.3f);
		bgm.pauseBGM(Title);
		// Sample position at the pause, which play must resume from.
		int at = title.timeSamples;
		Wait(0.5f);
		Assert.False(title.isPlaying);
		bgm.playBGM(Title);
		Assert.True(title.isPlaying);
		Assert.Equal(at, title.timeSamples);
		Assert.Equal(0.3f, bgm.getVolume(Title));
		bgm.stopBGM(Title);
		bgm.playBGM(Title);
		// After a stop, play starts from sample 0 at the clip's first volume of 0.8.
		Assert.Equal(0, title.timeSamples);
		Assert.Equal(0.8f, bgm.getVolume(Title));
		bgm.stopBGM(Title);
		bgm.playBGM(Title, 0.5f);
		Assert.Equal(0.5f, bgm.getVolume(Title));
	}

	[Fact]
	public void Fades_step_evenly_to_their_target_over_their_time_and_then_stop()
	{
		GameScene();
		Sound.BGM.playBGM(Title);
		Sound.BGM.fadeOutPrepare(Title, 0.8f, 0, 1);
		Sound.SE.playSingleSE(Hold);
		Sound.SE.fadeInPrepare(Hold, 0.2f, 0.8f, 2);
		Wait(0.5f);
		// BGM going from 0.8 to 0 over 1 s is halfway at 0.5 s. SE going from 0.2 to 0.8 over 2 s
		// is a quarter of the way there, at 0.35.
		Assert.Equal(0.4f, Sound.BGM.getVolume(Title), 2);
		Assert.Equal(0.35f, Sound.SE.getVolume(Hold), 2);
		Wait(1.6f);
		Assert.Equal(0f, Sound.BGM.getVolume(Title));
		Assert.Equal(0.8f, Sound.SE.getVolume(Hold));
		Assert.False(Sound.BGM.BGMData[0].fadeOutFlag);
		Assert.False(Se(Hold).fadeInFlag);
		Sound.BGM.fadeInPrepare(Title, 0, 0.6f, 2);
		Sound.SE.fadeOutPrepare(Hold, 0.8f, 0.2f, 0.5f);
		Wait(1);
		// BGM going from 0 to 0.6 over 2 s reaches 0.3 at 1 s, while the 0.5 s SE fade is already
		// at 0.2.
		Assert.Equal(0.3f, Sound.BGM.getVolume(Title), 2);
		Assert.Equal(0.2f, Sound.SE.getVolume(Hold));
		Wait(1.1f);
		Assert.Equal(0.6f, Sound.BGM.getVolume(Title));
	}

	[Fact]
	public void A_sound_is_heard_at_master_times_manager_level_times_mutes_times_its_own_volume()
	{
		GameScene();
		Sound.BGM.playBGM(Title);
		Sound.SE.playSingleSE(Hold);
		Sound.Master.SoundVolume = 0.5f;
		Sound.BGM.BGMVolume = 0.5f;
		Sound.SE.SEVolume = 0.25f;
		Sound.SE.setVolume(Hold, 0.8f);
		Program.Frames(1);
		// The master 0.5 times the BGM level 0.5 times the title's 0.8 gives 0.2. For the hold SE,
		// 0.5 times 0.25 times 0.8 gives 0.1.
		Assert.Equal(0.2f, Source(Title).volume, 4);
		Assert.Equal(0.1f, Source(Hold).volume, 4);
		Sound.BGM.SetMute(true);
		Sound.SE._SetAdminMute(true);
		Program.Frames(1);
		Assert.Equal(0f, Source(Title).volume);
		Assert.Equal(0f, Source(Hold).volume);
		Sound.BGM.SetMute(false);
		Sound.BGM._SetAdminMute(true);
		Sound.SE._SetAdminMute(false);
		Sound.SE.SetMute(true);
		Program.Frames(1);
		// Either mute alone, the plain one or the admin one, silences its manager.
		Assert.Equal(0f, Source(Title).volume);
		Assert.Equal(0f, Source(Hold).volume);
	}

	[Fact]
	public void A_sample_loop_repeats_its_section_after_the_intro_and_the_beat_count_follows_the_samples()
	{
		GameScene((bgm, se) => {
			bgm.EditorLoopFlag[0] = true;
			bgm.EditorIntroSample[0] = 44100;
			bgm.EditorLoopSample[0] = 88200;
			bgm.EditorBPM[0] = 135;
			int i = Array.FindIndex(se.EditorFadeName, n => n == Hold);
			se.EditorLoopFlag[i] = true;
			se.EditorIntroSample[i] = 4410;
			se.EditorLoopSample[i] = 8820;
		});
		Sound.BGM.playBGM(Title);
		Sound.SE.playSingleSE(Hold);
		Wait(1);
		// 135 beats a minute at 44100 Hz: 19600 samples a beat.
		Assert.Equal(2, Sound.BGM.GetBeatCount(Title));
		// At 3.5 s, played straight on, they would be past their sections (a frame is 735 samples).
		Wait(2.5f);
		// The range runs from the intro end to intro plus loop (132300), with one frame of slack,
		// and one jump back has been counted.
		Assert.InRange(Source(Title).timeSamples, 44100, 132300 + 735);
		Assert.Equal(1, Sound.BGM.GetLoopCount(Title));
		Assert.InRange(Source(Hold).timeSamples, 4410, 13230 + 735);
	}

	[Fact]
	public void Parallel_slots_are_handed_out_in_turn_and_a_handle_stops_or_fades_its_own_slot()
	{
		GameScene();
		AudioSource[] slots = Se(Water).parallelPlay;
		// Each playSE of a clip with parallel sources returns the next slot, 0 to 2.
		Assert.Equal(new[] { 0, 1, 2 }, new[] { Sound.SE.playSE(Water), Sound.SE.playSE(Water), Sound.SE.playSE(Water) });
		Wait(0.5f);
		Assert.All(slots, s => Assert.True(s.isPlaying));
		// A fourth play wraps to slot 0 and restarts it, so slot 0 now lags slot 1.
		Assert.Equal(0, Sound.SE.playSE(Water));
		Program.Frames(2);
		Assert.True(slots[0].isPlaying);
		Assert.True(slots[0].timeSamples < slots[1].timeSamples);
		// Stopping or fading by handle acts on one slot, so slot 0 keeps its full volume.
		Sound.SE.stopSE(Water, 1);
		Sound.SE.fadeSE(Water, 2);
		Wait(0.25f);
		Assert.False(slots[1].isPlaying);
		Assert.Equal(0.5f, slots[2].volume, 1);
		Assert.Equal(1f, slots[0].volume);
		Wait(0.3f);
		Assert.False(slots[2].isPlaying);
		Assert.True(slots[0].isPlaying);
		Sound.SE.stopSE(Water);
		Program.Frames(2);
		Assert.False(slots[0].isPlaying);
		// A clip without parallel slots returns -1 and is played as a one-shot.
		Assert.Equal(-1, Sound.SE.playSE("ui_touch_enter_w_l_01"));
		Assert.Equal("ui_touch_enter_w_l_01", Host.OneShots.Last());
	}

	[Fact]
	public void The_rain_fades_out_over_three_seconds_on_the_result_and_back_in_over_one_after_it()
	{
		GameScene();
		Sound.SE.playSingleSE(Rain);
		GameManager.switchGameState(GameManager.State.Result);
		Wait(1.5f);
		// Entering Result fades the rain out over 3 s, so its volume is near 0.5 halfway through.
		Assert.Equal(0.5f, Sound.SE.getVolume(Rain), 1);
		Wait(1.6f);
		Assert.Equal(0f, Sound.SE.getVolume(Rain));
		GameManager.switchGameState(GameManager.State.Title);
		Wait(0.5f);
		// Leaving Result fades the rain back in over 1 s.
		Assert.Equal(0.5f, Sound.SE.getVolume(Rain), 1);
		Wait(0.6f);
		Assert.Equal(1f, Sound.SE.getVolume(Rain));
	}
}
