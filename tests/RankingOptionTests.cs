/*
 * Seeds PlayerPrefs with a ranking table, options or a name, launches the game, and reads back the
 * screen text from Say, the sound volumes, object positions and the keys the game saves.
 * SaveRanking writes the EASY table as an earlier run would. Marker reads the anchor positions
 * under TimeSlider that the right-hand layout moves the pause button and the score onto. The
 * player name is held statically, so the name test puts the default back before it ends.
 */
using quadelia;
using UnityEngine;
using Xunit;

/// <summary>The ranking screen, the options and the player's name.</summary>
public class RankingOptionTests : GameTest
{
	const string NameKey = "quadelia:PlayerName:";

	/// <summary>Stores a ranking table as an earlier run left it.</summary>
	internal static void SaveRanking(string[] names, int[] scores)
	{
		// Writes one name and one score per index, so scores needs at least as many items as
		// names.
		for (int i = 0; i < names.Length; i++)
		{
			PlayerPrefs.SetString("quadelia:EASY:name" + i, names[i]);
			PlayerPrefs.SetInt("quadelia:EASY:score" + i, scores[i]);
		}
	}

	/// <summary>
	/// World position of the named child of TimeSlider, used as the place where the right-side
	/// layout should put a part.
	/// </summary>
	static Vector3 Marker(string path)
	{
		return GameObject.Find("TimeSlider").transform.Find(path).position;
	}

	[Fact]
	public void Ranking_screen_shows_the_saved_table_and_its_button_closes_it()
	{
		string[] names = { "Zed", "Yui", "Xan", "Wes", "Val", "Uma", "Tom", "Sam", "Rex", "Quin" };
		int[] scores = { 990, 880, 770, 660, 550, 440, 330, 220, 110, 7 };
		SaveRanking(names, scores);
		Launch();
		string shown = Say("tap RankingButton", "screen");
		for (int i = 0; i < 10; i++)
		{
			// Cells are numbered from 1, so entry 0 appears as RankingCell1.
			Assert.Contains("RankingCell" + (i + 1) + "/Name: " + names[i] + "\n", shown);
			Assert.Contains("RankingCell" + (i + 1) + "/Score: " + scores[i] + "\n", shown);
		}
		Assert.Contains("buttons: RankingBackButton\n", shown);

		string closed = Say("tap RankingBackButton", "screen");
		Assert.DoesNotContain("RankingCell", closed);
		Assert.Contains("buttons: StartButton, RankingButton, OptionButton", closed);
	}

	[Fact]
	public void Options_step_volumes_down_and_round_switch_the_layout_show_credits_and_save_on_close()
	{
		Launch();
		Say("tap OptionButton");
		float bgm = Sound.BGM.BGMVolume, se = Sound.SE.SEVolume;
		Say("tap BGMButton");
		Assert.True(GameObject.Find("BGMButton2"));
		// Each tap steps the level down by one. From 3 the first tap reaches 2, and the volume
		// becomes two thirds of its starting value.
		Assert.Equal(bgm * 2 / 3, Sound.BGM.BGMVolume, 4);
		Say("tap SEButton", "tap SEButton", "tap SEButton");
		Assert.True(GameObject.Find("SEButton0"));
		Assert.Equal(0f, Sound.SE.SEVolume);
		// A fourth tap after 0 wraps back to 3 and restores the starting volume.
		Say("tap SEButton");
		Assert.True(GameObject.Find("SEButton3"));
		Assert.Equal(se, Sound.SE.SEVolume, 4);

		Say("tap LayoutButton");
		Assert.True(GameObject.Find("LayoutButtonR"));
		// The right-hand layout moves the camera viewport to x = 0.
		Assert.Equal(0f, GameObject.Find("MainCamera").GetComponent<Camera>().rect.x);
		Assert.Equal(Marker("ScoreBoardR/PauseButtonPosR"), GameObject.Find("PauseButton").transform.position);
		Assert.Equal(Marker("ScoreBoardR/ScorePosR"), GameObject.Find("Score").transform.position);

		string credits = Say("tap CreditButton", "screen");
		Assert.Contains("CreditText: Credits", credits);
		Assert.DoesNotContain("OptionBackButton", credits);
		Assert.Contains("OptionBackButton", Say("tap CreditBackButton", "screen"));

		Assert.Contains("buttons: StartButton, RankingButton, OptionButton", Say("tap OptionBackButton", "wait 1", "screen"));
		// The saved values are levels, not volumes: BGM 2, SE 3, and 1 for the right layout.
		Assert.Equal(2, PlayerPrefs.GetInt("quadelia:BGMVol:"));
		Assert.Equal(3, PlayerPrefs.GetInt("quadelia:SEVol:"));
		Assert.Equal(1, PlayerPrefs.GetInt("quadelia:LayoutR:"));
	}

	[Fact]
	public void Saved_options_are_applied_at_launch()
	{
		PlayerPrefs.SetInt("quadelia:BGMVol:", 1);
		PlayerPrefs.SetInt("quadelia:SEVol:", 0);
		PlayerPrefs.SetInt("quadelia:LayoutR:", 1);
		Launch();
		// A saved level 1 gives one third of the full volume.
		Assert.Equal(1 / 3f, Sound.BGM.BGMVolume, 4);
		Assert.Equal(0f, Sound.SE.SEVolume);
		Assert.Equal(Marker("ScoreBoardR/PauseButtonPosR"), GameObject.Find("PauseButton").transform.position);
		Say("tap OptionButton");
		Assert.True(GameObject.Find("BGMButton1") && GameObject.Find("SEButton0") && GameObject.Find("LayoutButtonR"));
	}

	[Fact]
	public void Typed_name_is_filtered_cut_to_six_shown_and_saved_and_the_keyboard_holds_the_option_buttons()
	{
		Launch();
		Say("tap OptionButton", "tap PlayerName", "tap OptionBackButton");
		Assert.Contains("OptionBackButton", Say("screen"));	// still open while the keyboard is up
		string typed = Say("type Ab-c!d 123", "screen");
		// The hyphen and the exclamation mark are dropped and the space is kept; the result is
		// then cut to six characters, Abcd 1.
		Assert.Contains("PlayerName: Abcd 1\n", typed);
		Assert.Equal("Abcd 1", PlayerPrefs.GetString(NameKey));
		Assert.Contains("buttons: StartButton", Say("tap OptionBackButton", "screen"));
		PlayerPrefs.SetString(NameKey, "Player");	// the name is static: leave the default to the next test
		InputPlayerName.loadName();
	}

	[Fact]
	public void Name_falls_back_to_the_default_without_a_letter_in_its_first_six_and_a_stored_name_is_filtered()
	{
		var label = new GameObject("PlayerName");
		label.AddComponent<TextMesh>();
		label.AddComponent<InputPlayerName>();
		// One frame so the new components start before the name is loaded.
		Host.Step(1 / 60f);
		PlayerPrefs.SetString(NameKey, "R2-D2!");
		InputPlayerName.loadName();
		// A stored name is filtered on load too: R2-D2! becomes R2D2.
		Assert.Equal("R2D2", InputPlayerName.getName());

		label.SendMessage("OnMouseDown");
		// Six spaces come before the letters, so the first six hold no letter; the name falls back
		// to Player, and Player is saved.
		Host.Type("      ab");
		Host.Step(1 / 60f);
		Assert.Equal("Player", label.GetComponent<TextMesh>().text);
		Assert.Equal("Player", PlayerPrefs.GetString(NameKey));
	}
}
