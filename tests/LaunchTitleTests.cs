/*
 * Drives the launch scene and the title screen through Program.Start or Load, scripted Say
 * commands ("wait", "tap", "screen") and Program.Frames. It then checks sprite alphas, the launch
 * count in PlayerPrefs, the loaded level name and GameManager's state. Each step's timing adds up,
 * so assertions depend on the waits before them.
 */
using quadelia;
using submit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Launch (logos, launch count, fade to the game scene) and the title screen.</summary>
public class LaunchTitleTests : GameTest
{
	static SpriteRenderer Renderer(string name) { return GameObject.Find(name).GetComponent<SpriteRenderer>(); }
	/// <summary>
	/// Rounds to one decimal so mid-fade alphas compare exactly, e.g. 0.7999 becomes 0.8.
	/// </summary>
	static float Round(float a) { return (float)System.Math.Round(a, 1); }

	[Fact]
	public void The_logos_fade_in_turn_the_launch_is_counted_and_a_fade_leads_to_the_game_scene()
	{
		Program.Start();
		SpriteRenderer logo = Renderer("Logo");
		Say("wait 0.5");
		// After 0.5 s the launch has been counted once; the second test shows the NO_POPUP_FOREVER
		// state keeps it at 0.
		Assert.Equal(1, PlayerPrefs.GetInt("submit_launch_key_count"));
		Assert.Equal(("LogoFirst", 1f), (logo.sprite.name, logo.color.a));
		Say("wait 0.6");	// the first fades out
		// At 1.1 s in, the first logo has faded 0.6 s and is at about 0.8.
		Assert.Equal(("LogoFirst", 0.8f), (logo.sprite.name, Round(logo.color.a)));
		Say("wait 0.5");	// the second fades in
		Assert.Equal(("LogoSecond", 0.2f), (logo.sprite.name, Round(logo.color.a)));
		Say("wait 1.15");
		Assert.Equal(("LogoSecond", 1f), (logo.sprite.name, logo.color.a));
		// At 2.75 s the logo scene is still loaded; the game scene loads within the next 2 s.
		Assert.Equal("Logo", Application.loadedLevelName);
		Say("wait 2");
		Assert.Equal("submit_Launchar_tate", Application.loadedLevelName);
		// Unity's bool conversion is false once the object is destroyed.
		Assert.False(logo);
		Assert.Null(GameObject.Find("Fade(Clone)"));
	}

	[Fact]
	public void A_tap_skips_the_logos_and_launches_stop_counting_once_the_review_is_done_for_good()
	{
		PlayerPrefs.SetInt("submit_launch_key_state", (int)PopupWindow.STATE.NO_POPUP_FOREVER);
		Program.Start();
		// The tap comes while the first logo shows and skips straight to the game scene.
		Say("wait 0.2", "tap 568 320", "wait 1");
		Assert.Equal("submit_Launchar_tate", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("submit_launch_key_count"));
	}

	[Fact]
	public void A_fade_removes_the_old_objects_only_when_covered_loads_once_then_uncovers_and_goes()
	{
		Scenes.Register();
		int built = 0;
		Host.RegisterScene("Next", () => { built++; new GameObject("New"); });
		GameObject old = new GameObject("Old");
		Fade fade = SceneManager.SceneChange("Next");
		Image image = fade.GetComponent<Image>();
		// 20 frames at 60 fps is a third of a second.
		Program.Frames(20);	// a third of a second: half covered
		Assert.True(old);
		Assert.True(fade.loadingObj.activeSelf);
		Assert.InRange(image.color.a, 0.5f, 0.9f);
		// At 31 frames the screen is covered: the old object is gone, the new scene is built and
		// the loading indicator is hidden.
		Program.Frames(11);
		Assert.False(old);
		Assert.True(GameObject.Find("New"));
		Assert.InRange(image.color.a, 0.95f, 1f);
		Assert.False(fade.loadingObj.activeSelf);
		SceneManager.SceneChange("Next");	// asked again while the fade runs: ignored
		Program.Frames(40);
		// The second SceneChange built nothing, so the count stays at 1.
		Assert.Equal(1, built);
		Assert.False(fade);
		// The Image reference is still readable after the fade is destroyed, and its alpha is back
		// to 0.
		Assert.Equal(0f, image.color.a);
	}

	[Fact]
	public void The_title_fades_in_and_its_buttons_open_the_ranking_the_options_and_the_game()
	{
		Load();
		Say("wait 0.5");
		Assert.InRange(Renderer("TitleLogo").color.a, 0.1f, 0.9f);
		Say("wait 2");
		Assert.Equal(1f, Renderer("TitleLogo").color.a);
		string ranking = Say("tap RankingButton", "screen");
		Assert.Contains("text RankingCell1/Name: Aoi", ranking);
		Assert.Contains("number RankingCell1/Score: 500", ranking);
		Assert.Contains("buttons: RankingBackButton", ranking);
		Assert.Contains("buttons: StartButton, RankingButton, OptionButton", Say("tap RankingBackButton", "screen"));
		Assert.Contains("OptionBackButton", Say("tap OptionButton", "screen"));
		Assert.Contains("buttons: StartButton, RankingButton, OptionButton", Say("tap OptionBackButton", "screen"));
		Say("tap StartButton", "wait 1.5");
		Assert.Equal(GameManager.State.MainGame, GameManager.getGameState());
		Assert.Contains("buttons: PauseButton", Say("screen"));
	}

	[Fact]
	public void A_tap_during_the_title_fade_in_only_ends_it_then_start_closes_the_title_over_a_second()
	{
		Load();
		// This tap lands during the fade-in, so it only finishes the fade and the state stays
		// Title.
		Say("wait 0.5", "tap StartButton");
		Assert.Equal(GameManager.State.Title, GameManager.getGameState());
		Assert.Equal((1f, 1f), (Renderer("TitleLogo").color.a, Renderer("StartButton").color.a));
		Say("tap StartButton", "wait 0.5");
		Assert.Equal(GameManager.State.MainGame, GameManager.getGameState());
		Assert.Contains("Start", GameObject.Find("TimeSliderRipple").GetComponent<Animator>().triggers);
		// Half a second into the one-second close, the logo is about half faded.
		Assert.InRange(Renderer("TitleLogo").color.a, 0.3f, 0.7f);
		Say("wait 0.6");
		Assert.Null(GameObject.Find("TitleLogo"));
	}
}
