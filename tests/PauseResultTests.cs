using System.Linq;
using System.Reflection;
using quadelia;
using UnityEngine;
using Xunit;

/// <summary>Pause (button, app, frame skip, Pauser) and the result screen.</summary>
public class PauseResultTests : GameTest
{
	const string Water = "impact_hit_m_water_w_a_01_lp";	// the SE that MuteSEOnPause guards

	/// <summary>Drops the player out of the camera, as a fall into a gap does, and waits out the result's fade-in.</summary>
	internal static string Die()
	{
		GameObject.Find("Player").transform.position = new Vector3(2, -5, 0);
		return Say("wait 3", "screen");
	}

	[Fact]
	public void Pause_button_freezes_the_game_and_its_screen_resumes_retries_and_goes_to_the_title()
	{
		Launch();
		Say("tap StartButton", "wait 4", "tap PauseButton");
		int score = GameManager.getScore();
		Transform wave = GameObject.Find("TitleWave(Clone)").transform;
		float x = wave.position.x;
		string paused = Say("wait 2", "screen");
		Assert.True(Pauser.isPause());
		Assert.Equal(score, GameManager.getScore());
		Assert.Equal(x, wave.position.x);
		Assert.Contains("buttons: BGMButton, SEButton, LayoutButton, ResumeButton, RetryButton, PauseTitleButton", paused);

		Assert.Contains("buttons: PauseButton", Say("tap ResumeButton", "wait 1", "screen"));
		Assert.False(Pauser.isPause());
		Assert.True(GameManager.getScore() > score);

		score = GameManager.getScore();
		Say("tap PauseButton", "tap RetryButton", "wait 2");
		Assert.False(Pauser.isPause());
		Assert.Equal(GameManager.State.MainGame, GameManager.getGameState());
		Assert.True(GameManager.getScore() < score);

		string title = Say("tap PauseButton", "tap PauseTitleButton", "wait 3", "screen");
		Assert.False(Pauser.isPause());
		Assert.Contains("state: Title", title);
		Assert.Contains("buttons: StartButton, RankingButton, OptionButton", title);
		Assert.Contains("BGMManager playing: m00_title_rain_intro_loop_sus", title);
	}

	[Fact]
	public void Backgrounding_and_long_frames_pause_a_running_game_never_undo_a_manual_pause_and_SE_stay_muted_while_paused()
	{
		Launch();
		Say("app pause", "app resume");
		Assert.False(Pauser.isPause());	// not on the title
		Say("tap StartButton", "wait 1");
		Host.Step(0.2f);	// a frame over FrameSkipManager's threshold pauses until frames come on time again
		Assert.True(Pauser.isPause());
		Say("wait 0.1");
		Assert.False(Pauser.isPause());

		Sound.SE.playSE(Water);
		const string Hold = "ui_touch_hold_w_a_01_lp";
		new GameObject(Hold).AddComponent<submit.MuteSEOnPause>();	// one on a root object guards its SE as well
		Assert.Contains("ResumeButton", Say("app pause", "app resume", "app pause", "app resume", "screen"));
		Assert.True(Pauser.isPause());	// the second backgrounding does not press resume
		Assert.Equal(0f, Sound.SE.getVolume(Water));
		Assert.Equal(0f, Sound.SE.getVolume(Hold));
		Host.Step(0.2f);
		Say("wait 0.1");
		Assert.True(Pauser.isPause());	// the end of a frame skip leaves the player's pause alone
		Say("tap ResumeButton", "wait 0.1");
		Assert.False(Pauser.isPause());
		Assert.Equal(1f, Sound.SE.getVolume(Water));
	}

	[Fact]
	public void Pauser_stops_only_what_ran_gives_speeds_back_and_freezes_objects_made_while_paused()
	{
		var root = new GameObject("Root");
		root.AddComponent<Pauser>();
		var child = new GameObject("Child");
		child.transform.parent = root.transform;
		var light = child.AddComponent<Light>();
		var off = child.AddComponent<Animator>();
		off.enabled = false;
		var body = child.AddComponent<Rigidbody2D>();
		body.velocity = new Vector2(1, 2);
		body.angularVelocity = 3;
		var particles = child.AddComponent<ParticleSystem>();
		particles.Play();
		Host.Step(1 / 60f);

		Pauser.Pause();
		Assert.False(light.enabled);
		Assert.True(body.IsSleeping());
		Assert.True(particles.isPaused);
		body.velocity = Vector2.zero;	// as a sleeping body's are
		body.angularVelocity = 0;
		var late = new GameObject("Late");
		late.AddComponent<Pauser>();
		var lateLight = late.AddComponent<Light>();
		Host.Step(1 / 60f);
		Assert.False(lateLight.enabled);
		Pauser.Pause();	// a second pause saves nothing over the first

		Pauser.Resume();
		Assert.True(light.enabled && lateLight.enabled);
		Assert.False(off.enabled);
		Assert.False(body.IsSleeping());
		Assert.Equal(new Vector2(1, 2), body.velocity);
		Assert.Equal(3f, body.angularVelocity);
		Assert.True(particles.isPlaying);
	}

	[Fact]
	public void Result_shows_the_score_a_new_record_only_above_the_best_and_restarts_or_goes_to_the_title()
	{
		RankingOptionTests.SaveRanking(Enumerable.Repeat("Old", 10).ToArray(), new int[10]);	// a best of 0
		Launch();
		Say("tap StartButton", "wait 3");
		string first = Die();
		Assert.Contains("state: Result", first);
		Assert.Contains("ScoreText: " + GameManager.getScore(), first);
		Assert.Contains("buttons: RestartButton, BackToTitleButton, TwitterButton", first);
		Assert.True(GameObject.Find("NewRecordFont"));

		Say("tap RestartButton", "wait 2");
		Assert.Equal(GameManager.State.MainGame, GameManager.getGameState());
		Assert.Contains("state: Result", Die());
		Assert.False(GameObject.Find("NewRecordFont"));	// below the first game's score

		string title = Say("tap BackToTitleButton", "wait 3", "screen");
		Assert.Contains("state: Title", title);
		Assert.Contains("buttons: StartButton, RankingButton, OptionButton", title);
	}
}
