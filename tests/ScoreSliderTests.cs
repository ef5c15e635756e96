/*
 * Plays the game, or builds bare objects, to check how the time scale set by the slider knob
 * reaches the score, the animators, the music's low-pass filter and the sprite blur. It also
 * checks how SpriteFont lays out digits. Gain measures the score added over one wait command.
 * Copies returns the SpriteRenderers of a transform's direct children, where the font's digits and
 * the blur's trailing copies are found.
 */
using System.Linq;
using quadelia;
using UnityEngine;
using Xunit;

/// <summary>The score and its font, the high-score leaf, and the time slider with what its scale reaches.</summary>
public class ScoreSliderTests : GameTest
{
	/// <summary>
	/// Score added while the given wait command runs.
	/// </summary>
	static int Gain(string wait)
	{
		int before = GameManager.getScore();
		Program.Run(wait);
		return GameManager.getScore() - before;
	}

	static SpriteRenderer[] Copies(Transform sprite)
	{
		return sprite.Cast<Transform>().Select(c => c.GetComponent<SpriteRenderer>()).ToArray();
	}

	[Fact]
	public void The_score_grows_with_time_and_scale_on_the_score_font_and_the_seed_leaf_shows_near_the_best()
	{
		PlayerPrefs.SetInt("quadelia:EASY:score0", 60);	// the best: the leaf appears past 10
		Play();
		GameObject leaf = GameObject.Find("HighscoreSeedLeaf").transform.GetChild(0).gameObject;
		// At scale 1 the score gains about five a second, 8 to 10 over 1.8 s, and the leaf stays
		// hidden while the score is still below 10.
		Assert.InRange(Gain("wait 1.8"), 8, 10);
		Assert.False(leaf.activeSelf);
		Assert.InRange(Gain("wait 1"), 4, 6);
		Assert.True(leaf.activeSelf);
		Say("drag TimeSliderKnob 300");
		// At scale 2 the rate doubles: 19 to 21 over 2 s.
		Assert.InRange(Gain("wait 2"), 19, 21);
		// The displayed score is padded to five digits.
		Assert.Contains("number Score: " + GameManager.getScore().ToString("00000"), Say("screen"));
		Host.OneShots.Clear();
		Say("wait 1");	// the leaf passes the player
		Assert.Contains("fx_good_w_d_01", Host.OneShots);
		Say("wait 1.5");	// and leaves the camera
		Assert.False(leaf.activeSelf);
	}

	[Fact]
	public void A_drag_sets_the_scale_between_its_bounds_with_its_sounds_and_the_scale_reaches_animators_filters_and_blur()
	{
		Play();
		Animator animator = GameObject.Find("Player").GetComponent<Animator>();
		SpriteRenderer[] blur = Copies(GameObject.Find("Player").transform.FindChild("Sprite"));
		AudioLowPassFilter filter = GameObject.Find("BGMManager").GetComponentInChildren<AudioLowPassFilter>();
		string up = Say("drag TimeSliderKnob 300", "screen");
		// The knob at its top end gives scale 2, and the animators follow at the same speed.
		Assert.Equal((2f, 2f), (GameTimer.getTimeScale(), animator.speed));
		Assert.Contains("ui_touch_hold_w_a_01_lp", up);
		Assert.Contains("me_speedUp", up);
		Assert.Equal(3, blur.Count(r => r.enabled));
		Assert.Equal(22000f, filter.cutoffFrequency);
		// The hold loop has stopped within 0.3 s of the drag.
		Assert.DoesNotContain("ui_touch_hold", Say("wait 0.3", "screen"));
		// Dragging 600 down from the top reaches the lower bound of 0.5.
		string down = Say("drag TimeSliderKnob -600", "screen");
		Assert.Equal((0.5f, 0.5f), (GameTimer.getTimeScale(), animator.speed));
		Assert.Contains("ui_touch_hold_w_b_01_lp", down);
		Assert.Contains("me_speedDown", down);
		Assert.DoesNotContain(blur, r => r.enabled);
		Assert.Equal(10f, filter.cutoffFrequency);
	}

	[Fact]
	public void Between_its_ends_the_knob_scales_linearly_on_each_side_of_the_middle_and_a_small_move_is_silent()
	{
		Play();
		// A 5-unit move plays no hold sound.
		Assert.DoesNotContain("ui_touch_hold", Say("drag TimeSliderKnob 5", "screen"));
		Say("drag TimeSliderKnob 115");	// a quarter of the way up from the middle
		Assert.Equal(1.5f, GameTimer.getTimeScale(), 0.001f);
		Say("drag TimeSliderKnob -240");
		Assert.Equal(0.75f, GameTimer.getTimeScale(), 0.001f);
	}

	[Fact]
	public void The_font_pads_and_cuts_to_its_digits_drops_the_sign_and_spare_chars_and_ends_right_aligned_at_its_place()
	{
		Scenes.Register();	// the char prefab
		SpriteFont font = new GameObject("Font").AddComponent<SpriteFont>();
		font.Sprites = Enumerable.Range(0, 10).Select(i => Host.Sprite(i.ToString())).ToArray();
		font.Alignment = SpriteFont.Align.Right;
		System.Func<string> shown = () =>
		{
			Host.Step(1 / 60f);
			return string.Concat(Copies(font.transform).OrderBy(r => r.transform.position.x).Select(r => r.sprite.name));
		};
		font.setText(-42, 4);
		// The sign of -42 is dropped and the digits are padded with zeros to the four asked for.
		Assert.Equal("0042", shown());
		font.setText(123456, 3);
		// With three digits asked of 123456, only the last three, 456, are kept.
		Assert.Equal("456", shown());
		// Right alignment puts the last digit at x = -0.32.
		Assert.Equal(-0.32f, Copies(font.transform).Max(r => r.transform.position.x), 0.001f);
		font.setText(7);
		// Without a digit count, only the number's own digits are drawn.
		Assert.Equal("7", shown());

		SpriteFont lost = new GameObject("Lost").AddComponent<SpriteFont>();	// its char prefab is not there
		lost.SpriteCharPass = "Prefabs/None";
		Host.Step(1 / 60f);
		lost.setText(42);
		// With no char prefab at that path, setText creates no children.
		Assert.Equal(0, lost.transform.childCount);
	}

	[Fact]
	public void The_filter_cuts_on_a_squared_ramp_blur_trails_a_visible_sprite_and_a_destroyed_animator_leaves_the_speed_list()
	{
		new GameObject("Timer").AddComponent<GameTimer>();	// scales 0.5 to 2
		AudioLowPassFilter filter = new GameObject("Music").AddComponent<AudioLowPassFilter>();
		new GameObject("Filter").AddComponent<AudioFilter>();
		Animator[] animators = Enumerable.Range(0, 2).Select(i => new GameObject("Anim")).Select(g => { g.AddComponent<AnimeSpeedChanger>(); return g.AddComponent<Animator>(); }).ToArray();
		SpriteRenderer sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
		sprite.gameObject.AddComponent<SpriteBlur>();
		BackGroundMiddle.ScrollSpeed = Vector3.zero;
		Host.Step(1 / 60f);
		// After one animator is destroyed, the speed change still has to reach the other.
		Object.Destroy(animators[0].gameObject);
		Host.Step(1 / 60f);
		GameTimer.setTimeScale(-0.6f);
		Host.Step(1 / 60f);
		Assert.Equal(0.7f, animators[1].speed, 0.001f);
		Assert.Equal(16502.5f, filter.cutoffFrequency, 0.1f);	// 22000 - 21990 * 0.5^2
		GameTimer.setTimeScale(-0.1f);
		Host.Step(1 / 60f);
		// At -0.1 the filter is fully open again, at 22000.
		Assert.Equal(22000f, filter.cutoffFrequency);

		GameTimer.setTimeScale(1);
		sprite.transform.position += Vector3.right * 0.1f;
		Host.Step(1 / 60f);
		SpriteRenderer[] copies = Copies(sprite.transform);
		// Each of the three copies trails 0.09 further behind the moved sprite, with alpha falling
		// 0.5, 0.3, 0.1.
		Assert.Equal(new[] { -0.09f, -0.18f, -0.27f }, copies.Select(r => (float)System.Math.Round(r.transform.position.x - 0.1f, 3)));
		Assert.Equal(new[] { 0.5f, 0.3f, 0.1f }, copies.Select(r => r.color.a));
		Assert.All(copies, r => Assert.True(r.enabled));
		sprite.enabled = false;
		Host.Step(1 / 60f);
		GameTimer.setTimeScale(0);
		// Once the sprite is hidden, its copies are disabled too.
		Assert.All(copies, r => Assert.False(r.enabled));
	}
}
