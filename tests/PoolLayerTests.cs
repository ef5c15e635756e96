using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using quadelia;

/// <summary>The effect, rain and converging-particle pools, and the layer manager.</summary>
public class PoolLayerTests : GameTest
{
	static void Frames(int n) { Program.Frames(n); }
	// Effects showing, pooled or made anew ("(Clone)").
	static GameObject[] Out(string effect) { return Object.FindObjectsOfType<ParticleMonitor>().Where(m => m.name.StartsWith(effect)).Select(m => m.gameObject).ToArray(); }

	// Raindrops the pool hands out over the frames: a new drop stands on the top or right edge.
	static int Spawned(RainPool rain, int frames)
	{
		int n = 0;
		for (int i = 0; i < frames; i++)
		{
			Frames(1);
			n += rain.GetComponentsInChildren<Raindrop>().Count(d => Mathf.Abs(d.transform.position.y - MainCameraManager.UPPER_LIMIT) < 1e-4f
				|| Mathf.Abs(d.transform.position.x - MainCameraManager.RIGHT_LIMIT) < 1e-4f);
		}
		return n;
	}

	[Fact]
	public void Rain_comes_from_its_pool_at_the_squared_time_scale_and_its_splashes_take_crowns_that_go_back_when_spent()
	{
		Random.seed = 1;
		Launch();
		RainPool rain = Object.FindObjectOfType<RainPool>();
		FXPool fx = Object.FindObjectOfType<FXPool>();
		Assert.Equal(60, rain.transform.childCount);
		Assert.Equal(36, fx.transform.childCount);	// three of each of the twelve effects

		// 20 a second at normal speed, 80 at double speed (less a drop the pool got back twice at the
		// left edge and hands out twice).
		Assert.InRange(Spawned(rain, 60), 18, 21);
		Say("drag TimeSliderKnob 300");
		Assert.Equal(2, GameTimer.getTimeScale(), 3);
		Assert.InRange(Spawned(rain, 60), 76, 81);

		// Crowns show where drops splash, on the ground or the player, and are taken again once spent:
		// a crown taken again jumps to its new splash instead of drifting with the stage.
		var was = new Dictionary<GameObject, Vector3>();
		int taken = 0;
		for (int i = 0; i < 60; i++)
		{
			Frames(1);
			GameObject[] crowns = Out("RaindropCrownFX");
			Assert.Equal(3, crowns.Length + fx.pooledObjects[0].Count);
			Assert.All(crowns, c => Assert.InRange(c.transform.position.y, 0, 0.6f));
			taken += crowns.Count(c => !was.ContainsKey(c) || was[c] + BackGroundMiddle.ScrollSpeed * Time.deltaTime != c.transform.position);
			was = crowns.ToDictionary(c => c, c => c.transform.position);
		}
		Assert.InRange(taken, 5, 9);	// each spent after 1 s of game time
	}

	[Fact]
	public void Effects_are_skipped_off_screen_dropped_when_all_three_are_out_and_go_back_after_a_second_of_game_time()
	{
		Launch();
		// Converging particles, on from the start, leave the pool's point, grow and fade in over their
		// 1.5 s cycle, then go back to the pool.
		ConvergenceParticlePool pool = Object.FindObjectOfType<ConvergenceParticlePool>();
		ConvergenceParticle particle = null;
		for (int i = 0; i < 3 && particle == null; i++)
		{
			Frames(1);
			particle = pool.GetComponentsInChildren<ConvergenceParticle>().FirstOrDefault(p => p.transform.localScale == Vector3.zero);
		}
		Assert.Equal(pool.transform.position, particle.transform.position);
		Frames(45);
		Assert.NotEqual(pool.transform.position, particle.transform.position);
		Assert.Equal(0.5f, particle.transform.localScale.x, 3);
		Assert.Equal(0.5f, particle.renderer.material.color.a, 3);
		Frames(46);
		Assert.False(particle.gameObject.activeSelf);

		FXPool fx = Object.FindObjectOfType<FXPool>();
		GameTimer.setTimeScale(1);	// double speed
		Vector3 at = new Vector3(4, 2, 0);

		fx.GenerateElectricFX(new Vector3(8.6f, 2, 0));	// half a unit past the view's edge
		Assert.Empty(Out("ElectricFX"));
		for (int i = 0; i < 4; i++) { fx.GenerateElectricFX(at); }
		Assert.Equal(3, Out("ElectricFX").Length);
		Assert.Empty(fx.pooledObjects[System.Array.FindIndex(fx.objectPrefabs, p => p.name == "ElectricFX")]);
		fx.GenerateBloomingFX(at);
		Assert.Single(Out("BloomingRFX"));
		Assert.Single(Out("BloomingLFX"));
		fx.GenerateHighscoreFX(at);
		Assert.Equal(new[] { "Reset" }, Out("HighscoreFX")[0].GetComponent<Animator>().triggers);

		Frames(29);	// they drift with the stage while they play
		Assert.All(Out("ElectricFX"), e => Assert.Equal(4 + 29 * -2 / 60f, e.transform.position.x, 3));
		Frames(2);
		Assert.Empty(Out("ElectricFX"));
		Assert.Empty(Out("BloomingRFX"));

		// Going back is by name: a stranger is refused; PoolObjectAll takes back every effect out.
		GameObject stranger = new GameObject("Stranger");
		Assert.False(fx.PoolObject(stranger));
		Assert.True(stranger.activeSelf);
		GameObject first = fx.GetObjectForType("DamageFX", true), second = fx.GetObjectForType("DamageFX", true);
		Assert.True(first.activeSelf && second.activeSelf && first != second);
		Assert.True(fx.PoolObjectAll());
		Assert.Empty(Out("DamageFX"));
	}

	[Fact]
	public void In_slow_frames_new_raindrops_come_without_colliders_and_one_falling_drop_a_frame_loses_its_own()
	{
		Launch();
		RainPool rain = Object.FindObjectOfType<RainPool>();
		Raindrop[] falling = rain.GetComponentsInChildren<Raindrop>().Where(d => d.tag == "RaindropFalling" && d.collider2D.enabled).ToArray();
		Host.Step(0.05f);	// a 20 fps frame, not yet one that pauses the game as skipped
		Raindrop[] spawned = rain.GetComponentsInChildren<Raindrop>().Where(d => Mathf.Abs(d.transform.position.y - MainCameraManager.UPPER_LIMIT) < 1e-4f
			|| Mathf.Abs(d.transform.position.x - MainCameraManager.RIGHT_LIMIT) < 1e-4f).ToArray();
		Assert.NotEmpty(spawned);
		Assert.All(spawned, d => Assert.False(d.collider2D.enabled));
		Assert.Single(falling, d => d.gameObject.activeSelf && d.tag == "RaindropFalling" && !d.collider2D.enabled);
	}

	[Fact]
	public void Converging_particles_come_by_the_time_scale_below_one_and_its_square_above_and_none_while_inactive()
	{
		Launch();
		ConvergenceParticlePool pool = Object.FindObjectOfType<ConvergenceParticlePool>();
		System.Func<int> live = () => pool.GetComponentsInChildren<ConvergenceParticle>().Length;
		pool.setActive(false);
		Frames(91);	// a cycle of 1.5 s: all go back, none come
		Assert.Equal(0, live());
		pool.setActive(true);
		GameTimer.setTimeScale(1);
		Frames(13);	// 13 / 60 s x 2 x 2, one each 0.05 s
		Assert.Equal(17, live());
		GameTimer.setTimeScale(-1);
		Frames(13);	// and the 0.8 frame left over, 13 / 60 s x 0.5
		Assert.Equal(19, live());
	}

	[Fact]
	public void The_game_s_layers_go_from_names_to_indices_and_back_and_rain_meets_only_the_player_the_ground_and_hazards()
	{
		Launch();
		LayerManager layers = LayerManager.I;
		Assert.Equal(new[] { 8, 9, 10, 11 }, new[] { "Player", "Ground", "Enemy", "Rain" }.Select(layers.getLayerIndex));
		Assert.Equal(new[] { "Default", "Water", "Player", "Enemy" }, new[] { 0, 4, 8, 10 }.Select(layers.getLayerName));
		foreach (int layer in new[] { 0, 1, 2, 4, 5, 8, 9, 10, 11 })
		{
			Assert.Equal(layer < 8 || layer == 11, Physics2D.GetIgnoreLayerCollision(11, layer));
		}
		Assert.True(Physics2D.GetIgnoreLayerCollision(10, 10));
		Assert.False(Physics2D.GetIgnoreLayerCollision(8, 10));
		Assert.False(Physics2D.GetIgnoreLayerCollision(8, 9));
	}

	[Fact]
	public void Rows_are_read_backwards_from_the_diagonal_on_empty_names_are_left_out_and_the_first_manager_stays_across_loads()
	{
		Physics2D.IgnoreLayerCollision(0, 0, true);
		GameObject kept = new GameObject("Layers");
		kept.SetActive(false);
		LayerManager layers = kept.AddComponent<LayerManager>();
		layers.LayerNames = new[] { "A", "", "C" };
		layers.LayerLength = 3;
		bool[][] rows = { new[] { true, false, false }, new[] { true, true, true }, new[] { true, false, false } };
		layers.layerCollision = rows.Select(r => new LayerManager.LayerCollision { targetLayer = r }).ToArray();
		kept.SetActive(true);
		bool[] ignored = { Physics2D.GetIgnoreLayerCollision(0, 2), Physics2D.GetIgnoreLayerCollision(0, 0), Physics2D.GetIgnoreLayerCollision(2, 2) };
		Physics2D.IgnoreLayerCollision(0, 2, false);
		Physics2D.IgnoreLayerCollision(2, 2, false);
		Assert.Equal(new[] { true, false, true }, ignored);
		Assert.Equal(2, layers.getLayerIndex("C"));
		Assert.Equal(-1, layers.getLayerIndex(""));
		Assert.Null(layers.getLayerName(1));

		GameObject other = new GameObject("MoreLayers");
		other.AddComponent<LayerManager>();
		Frames(1);	// a second manager takes away only itself
		Assert.True(other);
		Assert.Null(other.GetComponent<LayerManager>());
		Program.Start();	// loads the logo scene
		Assert.True(kept);
		Assert.Same(layers, LayerManager.I);
		Assert.False(other);
	}
}
