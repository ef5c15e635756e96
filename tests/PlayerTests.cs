using System.Linq;
using quadelia;
using UnityEngine;
using Xunit;

/// <summary>The player: landing, wind, hits with invincibility, death and what it records.</summary>
public class PlayerTests : GameTest
{
	static bool Dead { get { return GameManager.getGameState() == GameManager.State.Result; } }

	[Fact]
	public void The_player_lands_and_its_death_stops_the_score_records_it_in_the_ranking_and_opens_the_result()
	{
		Random.seed = 1;
		Load();
		Transform player = GameObject.Find("Player").transform;
		Say("wait 2");
		Assert.Equal(0.3f, player.position.y, 0.001f);	// feet on the ground's top
		Say("wait 0.5", "tap StartButton");
		for (int i = 0; i < 3600 && !Dead; i++) { Program.Frames(1); }
		Assert.True(Dead);
		int score = GameManager.getScore();
		string result = Say("wait 3", "screen");
		Assert.Equal(score, GameManager.getScore());
		Assert.Contains("text Screen/ScoreText: " + score, result);
		ScoreManager ranking = Object.FindObjectOfType<ScoreManager>();
		Assert.Contains(Enumerable.Range(0, 10), i => ranking.getLocalScore(ScoreManager.DifficultyType.EASY, i) == score
			&& ranking.getLocalName(ScoreManager.DifficultyType.EASY, i) == InputPlayerName.getName());
	}

	// The game scene at the title, where the player stands on the ground with nothing about.
	static Transform Standing()
	{
		Load();
		Program.Run("wait 2");
		return GameObject.Find("Player").transform;
	}

	static GameObject Box(string name, int layer, Vector3 at, Vector2 size)
	{
		GameObject g = new GameObject(name);
		g.layer = layer;
		g.transform.position = at;
		g.AddComponent<BoxCollider2D>().size = size;
		return g;
	}

	[Fact]
	public void A_hit_costs_a_life_and_blinks_the_player_for_three_seconds_of_invincibility_and_the_third_kills()
	{
		Transform player = Standing();
		SpriteRenderer sprite = player.FindChild("Sprite").GetComponent<SpriteRenderer>();
		GameObject enemy = Box("Enemy", LayerManager.I.getLayerIndex("Enemy"), player.position + Vector3.up * 5, Vector2.one);
		System.Action hit = () => { enemy.transform.position = player.position; Program.Frames(2); enemy.transform.position += Vector3.up * 5; };
		hit();
		bool[] shown = Enumerable.Range(0, 60).Select(i => { Program.Frames(1); return sprite.enabled; }).ToArray();
		Assert.Equal(new[] { false, true }, shown.Distinct().OrderBy(b => b));
		hit();	// invincible: no loss
		Program.Frames(60);
		hit();
		Program.Frames(60);
		Assert.True(sprite.enabled);
		hit();	// the second loss
		Program.Frames(180);
		Assert.False(Dead);
		hit();
		Assert.True(Dead);
	}

	[Fact]
	public void Wind_lifts_the_player_until_it_leaves_the_field_carried_out_of_the_camera_it_dies_and_a_reset_inside_the_field_lands_it()
	{
		Transform player = Standing();
		GameObject wind = Box("Wind", 0, player.position, new Vector2(2, 2));
		wind.AddComponent<WindField>().WindStrength = new Vector2(0, 4);
		wind.AddComponent<DestroyOnReset>();	// as a wave's field, gone on a reset
		Say("wait 1");
		Assert.True(player.position.y > 0.5f);
		wind.transform.position += Vector3.right * 5;
		Say("wait 4");
		Assert.Equal(0.3f, player.position.y, 0.001f);
		Assert.False(Dead);
		wind.transform.position = player.position;
		wind.transform.localScale = new Vector3(3, 20, 1);	// over the point a reset puts the player at too
		Say("wait 6");
		Assert.True(Dead);
		Say("tap RestartButton", "wait 4");	// a reset with the player inside the field
		Assert.Equal(0.3f, player.position.y, 0.001f);
		Assert.False(Dead);
	}
}
