using UnityEngine;
using Xunit;

/// <summary>Small parts: the FPS counter, and the long/short side Screen (submit.GameTimer: GameTimerTests).</summary>
public class SmallPartsTests : GameTest
{
	[Fact]
	public void The_FPS_counter_starts_hidden_and_once_shown_counts_the_frames_of_each_second()
	{
		// Loaded without Launch, to find the counter before its Start hides it; Sound is pointed at
		// this scene's managers as Launch does.
		Scenes.Register();
		Host.LoadScene("submit_Launchar_tate");
		Sound.Master = Singleton<SoundManager>.Instance;
		Sound.BGM = Singleton<BGMManager>.Instance;
		Sound.SE = Singleton<SEManager>.Instance;
		GameObject counter = Object.FindObjectOfType<FPSCounter>().gameObject;
		Assert.DoesNotContain("FPSCounter", Say("wait 0.1", "screen"));
		Assert.False(counter.activeSelf);
		counter.SetActive(true);
		Assert.Contains("text FPSCounter: 60\n", Say("wait 2.1", "screen"));
	}

	[Fact]
	public void On_a_screen_held_upright_the_game_lays_out_its_camera_on_the_long_side_as_on_a_level_one()
	{
		Host.SetScreen(640, 1136);
		Launch();
		// The slider takes 160 of 640 pixels of the short side: the game is 976 of 1136 wide.
		Rect rect = Camera.main.rect;
		Assert.Equal(976f / 1136, rect.width, 4);
		Assert.Equal(1 - 976f / 1136, rect.x, 4);
		Assert.Equal(3.2f * 800 / 976, Camera.main.orthographicSize, 4);
	}
}
