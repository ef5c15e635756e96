/*
 * Builds a bare ScoreManager with a ten-entry default EASY table and lets one frame run its Start.
 * It then checks which table the manager loads and how addLocalRanking inserts, trims and saves
 * entries.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Easy = ScoreManager.DifficultyType;

public class ScoreManagerTests : GameTest
{
	static ScoreManager NewManager()
	{
		var m = new GameObject("GameManager").AddComponent<ScoreManager>();
		// Default scores run from 900 down to 0 in steps of 100, named def0 to def9.
		m.InitRankScoreEasy = Enumerable.Range(0, 10).Select(i => 900 - 100 * i).ToArray();
		m.InitRankNameEasy = Enumerable.Range(0, 10).Select(i => "def" + i).ToArray();
		Host.Step(1 / 60f);	// Start
		return m;
	}

	static string[] Names(ScoreManager m)
	{
		// Reads positions 0 to 9 of the EASY table.
		return Enumerable.Range(0, 10).Select(i => m.getLocalName(Easy.EASY, i)).ToArray();
	}

	[Fact]
	public void With_nothing_saved_the_table_is_the_inspector_defaults()
	{
		var m = NewManager();
		Assert.Equal(m.InitRankNameEasy, Names(m));
		Assert.Equal(m.InitRankScoreEasy, Enumerable.Range(0, 10).Select(i => m.getLocalScore(Easy.EASY, i)));
	}

	[Fact]
	public void A_new_score_is_sorted_in_above_older_equal_ones_and_the_table_kept_to_ten_and_saved()
	{
		for (int i = 0; i < 10; i++)
		{
			PlayerPrefs.SetString("quadelia:EASY:name" + i, "old" + i);
			PlayerPrefs.SetInt("quadelia:EASY:score" + i, 100 - 10 * i);
			PlayerPrefs.SetString("quadelia:EASY:date" + i, "2000-01-01 00:00:00Z");
		}
		var m = NewManager();
		m.addLocalRanking("new", Easy.EASY, 50);	// ties old5
		m.addLocalRanking("low", Easy.EASY, 5);	// below every entry: dropped

		// Saved scores run from 100 down to 10. So 50 lands above old5, old9 falls off the end,
		// and 5 never enters.
		string[] expected = { "old0", "old1", "old2", "old3", "old4", "new", "old5", "old6", "old7", "old8" };
		Assert.Equal(expected, Names(m));
		Assert.Equal(expected, Names(NewManager()));	// read back from PlayerPrefs
		Assert.Equal(50, m.getLocalScore(Easy.EASY, 5));
	}
}
