using System.Linq;
using UnityEngine;
using Xunit;
using quadelia;

/// <summary>
/// The hazards that the waves carry. The rule tests stop the stage's scroll on the title, put one
/// of the start's waves where its hazards wake at once and run them at double speed (the time
/// slider at its top), so every timer runs at twice the frames' time.
/// </summary>
public class HazardTests : GameTest
{
	// A copy of the live stage's wave of that name, its left end at x.
	static GameObject Wave(string name, float x)
	{
		var scroll = Object.FindObjectOfType<GameScroll>();
		var prefab = scroll.ScrollWavesLV0.Concat(scroll.ScrollWavesLV1).First(w => w.name == name);
		return (GameObject)Object.Instantiate(prefab, new Vector3(x, 0, 0), Quaternion.identity);
	}

	// The title with the stage held still, the time scale at 2 and no sound heard yet.
	static GameObject Still(string wave, float x)
	{
		Launch();
		BackGroundMiddle.ScrollSpeed = Vector3.zero;
		GameTimer.setTimeScale(1);
		Assert.Equal(2, GameTimer.getTimeScale());
		Host.OneShots.Clear();
		return wave == null ? null : Wave(wave, x);
	}

	static void Frames(int n) { Program.Frames(n); }
	static int Heard(string clip) { return Host.OneShots.Count(s => s == clip); }
	static string[] Triggers(Component c) { return c.GetComponent<Animator>().triggers.ToArray(); }
	static int Out(string effect) { return Object.FindObjectsOfType<ParticleMonitor>().Count(m => m.name == effect); }

	[Fact]
	public void In_play_a_crow_cautions_then_dives_into_the_player_and_the_other_drops_its_pot()
	{
		Random.seed = 8;	// the crows come first
		Launch();
		Say("tap StartButton");
		Host.OneShots.Clear();
		GameObject wave = null;
		for (int i = 0; i < 50 && !wave; i++) { wave = GameObject.Find("WaveCrow(Clone)"); Frames(6); }
		Assert.True(wave);
		Crow[] crows = wave.GetComponentsInChildren<Crow>();
		Flowerpot pot = wave.GetComponentInChildren<Flowerpot>();
		Vector3 held = pot.transform.localPosition;

		Say("wait 5");
		Assert.Equal(new[] { "Caution" }, Triggers(crows[0]));
		Assert.Equal(3.6f, crows[0].transform.position.y, 3);
		Say("wait 1");
		Assert.Equal(new[] { "Caution", "TakeOff" }, Triggers(crows[0]).Take(2));
		Assert.Equal(held, pot.transform.localPosition);
		Say("wait 1");
		Assert.Equal(1, Heard("impact_hit_m_w_d_01"));
		Assert.Contains("Landing", Triggers(crows[0]));
		Say("wait 3");
		Assert.False(pot);
		Assert.NotEqual(0, Heard("impact_hit_m_clay_w_a_01") + Heard("impact_hit_m_clay_w_b_01"));
	}

	[Fact]
	public void Crows_caution_on_the_scaled_clock_then_one_aims_at_the_player_and_the_other_drops_its_pot_on_the_way()
	{
		GameObject wave = Still("WaveCrow", -3);
		Crow aim = wave.GetComponentsInChildren<Crow>()[0], dropper = wave.GetComponentsInChildren<Crow>()[1];
		Flowerpot pot = wave.GetComponentInChildren<Flowerpot>();
		Vector3 a0 = aim.transform.position;
		Vector3 player = GameObject.Find("Player").transform.position;

		Frames(27);	// 0.9 s of game time
		Assert.Equal(new[] { "Caution" }, Triggers(aim));
		Assert.Equal(new[] { "Caution" }, Triggers(dropper));
		Assert.Equal(a0, aim.transform.position);
		Frames(6);
		Assert.Equal(new[] { "Caution", "TakeOff" }, Triggers(aim));
		Assert.Equal(new[] { "Caution", "TakeOff" }, Triggers(dropper));
		Assert.Equal(2, Heard("impact_fall_fly_w_a_01"));
		// The aimed dive heads at the player; the other keeps its set course, (-3, -2.4) a second.
		Vector3 a1 = aim.transform.position, d1 = dropper.transform.position;
		Frames(3);
		Vector3 da = aim.transform.position - a1;
		Assert.Equal((player.x - a0.x) / (player.y - a0.y), da.x / da.y, 2);
		Assert.Equal(new Vector3(-0.3f, -0.24f, 0), dropper.transform.position - d1);
		Assert.False(pot.isThrown);
		Frames(10);
		Assert.True(pot.isThrown);
		Vector3 p1 = pot.transform.position;
		Frames(3);
		Assert.Equal(-0.1f, pot.transform.position.x - p1.x, 3);

		Frames(60);
		Assert.Equal(2, Heard("impact_hit_m_w_d_01"));	// each crow hit the player once
		Assert.Equal("Landing", Triggers(aim).Last());
		Assert.Equal(Vector3.zero, aim.transform.eulerAngles);
		Assert.False(aim.collider2D.enabled);
		Vector3 landed = aim.transform.position;
		Frames(30);
		Assert.Equal(landed, aim.transform.position);
		// The other pulls out of its dive near the player's height and climbs away.
		Assert.True(dropper.transform.position.y > player.y);
		Assert.DoesNotContain("Landing", Triggers(dropper));
	}

	[Fact]
	public void A_pot_wobbles_then_falls_a_window_opens_and_throws_its_hidden_pot_and_pots_break_on_what_they_hit()
	{
		GameObject wave = Still("WaveFlowerpot", -2);
		Flowerpot[] pots = wave.GetComponentsInChildren<Flowerpot>(true);
		Flowerpot wobbling = pots[0], thrown = pots[1];
		Window window = wave.GetComponentInChildren<Window>();
		Vector3 w0 = wobbling.transform.position;

		Frames(15);	// half of the one second wobble
		Assert.Equal(15, wobbling.transform.eulerAngles.z, 1);
		Assert.Equal(w0, wobbling.transform.position);
		Assert.Equal(1, Heard("impact_fall_clay_w_a_01"));
		Assert.Equal(new[] { "Open" }, Triggers(window));
		Assert.False(thrown.gameObject.activeSelf);
		Assert.Equal("Flowerpot2", thrown.GetComponent<SpriteRenderer>().sprite.name);
		Frames(14);
		Assert.False(thrown.gameObject.activeSelf);
		Frames(2);
		Assert.True(thrown.gameObject.activeSelf);
		Assert.True(thrown.isThrown);
		Vector3 w1 = wobbling.transform.position, a1 = wobbling.transform.eulerAngles, t1 = thrown.transform.position;
		Frames(6);
		// Falling: 75 degrees and HorizontalMove a second; a throw keeps its x speed and starts up.
		Assert.Equal(a1.z + 15, wobbling.transform.eulerAngles.z, 1);
		Assert.Equal(-0.1f, wobbling.transform.position.x - w1.x, 3);
		Assert.True(wobbling.transform.position.y < w1.y);
		Assert.Equal(-0.3f, thrown.transform.position.x - t1.x, 3);
		Assert.True(thrown.transform.position.y > t1.y);
		Assert.Equal(1, Heard("impact_fall_clay_w_a_01"));

		// The wobbling pot falls on the player, the thrown one on the ground.
		for (int i = 0; i < 120 && (wobbling || thrown); i++) { Frames(1); }
		Assert.False(wobbling || thrown);
		Assert.Equal(1, Heard("impact_hit_m_clay_w_a_01"));
		Assert.NotEqual(0, Heard("impact_hit_m_clay_w_b_01"));
		foreach (string fx in new[] { "FlowerpotBrokenFX", "FlowerpotVanishFX", "SoulSplashFX", "BloomingRFX", "BloomingLFX" }) { Assert.NotEqual(0, Out(fx)); }
	}

	[Fact]
	public void The_clock_rings_once_and_sends_its_crows_off_at_once_and_the_pendulum_swings_on_the_scaled_clock()
	{
		GameObject wave = Still("WaveClock", 0);
		Crow[] crows = wave.GetComponentsInChildren<Crow>();
		Transform pendulum = wave.transform.Find("Pendulum");

		Frames(1);
		// Out of their own range, the crows set off 0.2 s after the bell.
		GameObject rang = Object.FindObjectsOfType<ParticleMonitor>().Single(m => m.name == "ClockRangFX").gameObject;
		Assert.Equal(wave.transform.Find("Clock").position + new Vector3(0, 0.4f, 0), rang.transform.position);
		Frames(1);
		Assert.All(crows, c => Assert.Equal(new[] { "Caution" }, Triggers(c)));
		Frames(7);
		Assert.All(crows, c => Assert.Equal(new[] { "Caution", "TakeOff" }, Triggers(c)));
		Frames(58);
		Assert.Equal(0, Out("ClockRangFX"));

		// cos(pi t / 0.5 s) * 45 degrees, a sound at each end: 67 frames are 2.23 s of game time.
		float z = pendulum.eulerAngles.z;
		Assert.Equal(Mathf.Cos(Mathf.PI * (67 / 30f) / 0.5f) * 45, z > 180 ? z - 360 : z, 1);
		Assert.Equal(2, Heard("foley_prop_pendulum_w_a_01"));
		Assert.Equal(2, Heard("foley_prop_pendulum_w_b_01"));
	}

	[Fact]
	public void The_wheel_turns_and_creaks_the_wire_sparks_while_its_curve_is_at_one_and_the_barrel_bounces_to_its_height()
	{
		GameObject wave = Still("WaveWheel", -4);
		Transform wheel = wave.transform.Find("Waterwheel");
		Wire wire = wave.GetComponentInChildren<Wire>();
		BoundObject barrel = wave.GetComponentInChildren<BoundObject>();
		System.Func<int> creaks = () => Host.OneShots.Count(s => s.StartsWith("foley_prop_wheel_w_a_0"));
		System.Func<int> sparks = () => Host.OneShots.Count(s => s.StartsWith("fx_spark_w_a_0"));
		float top = 0;

		// The wire's curve is 1 from 0.61 to 0.9 of its 3 s cycle: 55 to 81 frames at double speed,
		// and the warning comes 0.5 s of game time ahead of the curve's rise past 0.5.
		for (int frame = 1; frame <= 90; frame++)
		{
			Frames(1);
			bool on = frame >= 56 && frame <= 80, off = frame <= 54 || frame >= 82;
			if (on || off)
			{
				Assert.Equal(on, wire.collider2D.enabled);
				Assert.Equal(on, wire.particleSystem.enableEmission);
			}
			if (frame == 38) { Assert.Equal(0, Out("ElectricFX")); }
			if (frame == 42) { Assert.Equal(1, Out("ElectricFX")); }
			if (frame == 20) { Assert.Equal(40, wheel.eulerAngles.z, 1); Assert.Equal(2, creaks()); }
			if (Heard("impact_fall_wood_w_a_01") > 0) { top = Mathf.Max(top, barrel.transform.position.y + barrel.RootPos.y); }
		}
		Assert.Equal(180, wheel.eulerAngles.z, 1);
		Assert.Equal(7, creaks());
		Assert.Equal(1, sparks());
		Assert.Equal(1, Heard("impact_fall_wood_w_a_01"));
		Assert.Equal(barrel.TargetBoundHeight, top, 1);
	}

	[Fact]
	public void The_drawbridge_lowers_and_rises_with_waits_fountain_jets_spray_by_their_windows_and_a_water_drop_grows_and_falls()
	{
		Pier pier = Still("WaveBridge", 0).GetComponentInChildren<Pier>();
		GameObject water = Wave("WaveWater", 2);
		Transform fountain = water.transform.Find("Fountain");
		WaterDropSpawner spawner = water.GetComponentInChildren<WaterDropSpawner>();
		System.Func<string> jets = () => string.Concat(fountain.GetComponentsInChildren<ParticleSystem>().Select(p => p.enableEmission ? "|" : "."));

		Frames(15);	// a quarter of the 2 s cycle: each unit is dry between its WaitStart and WaitEnd
		Assert.Equal(new[] { 3f, 3.2f, 3.4f }, Enumerable.Range(0, 3).Select(i => fountain.GetChild(i).position.x));
		Assert.Equal("..|", jets());
		Assert.Equal(2, Heard("fx_water_shot_w_a_01"));
		// The spawner's first drop came 0.5 s of game time in; it grows for 1 s, then falls.
		Frames(5);
		WaterDrop drop = spawner.GetComponentInChildren<WaterDrop>();
		float size = drop.transform.localScale.x, y = drop.transform.position.y;
		Frames(6);
		Assert.Equal(size + 0.2f, drop.transform.localScale.x, 3);
		Assert.Equal(y, drop.transform.position.y);
		Frames(7);
		Assert.Equal("|..", jets());
		Assert.Equal(3, Heard("fx_water_shot_w_a_01"));
		Assert.True(pier.state == Pier.State.Upper);	// its first sweep down took 1 s of game time
		Assert.True(pier.transform.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("DrawBridge"));
		Assert.Equal(1, Heard("foley_prop_bridge_w_b_01"));
		Assert.Equal(4, Heard("foley_prop_bridge_w_a_01"));

		// A water particle half a second old inside a unit's box turns its collider on for that frame.
		ParticleSystem jet = fountain.GetChild(0).GetComponentInChildren<ParticleSystem>();
		Collider2D box = fountain.GetChild(0).collider2D;
		var particle = new ParticleSystem.Particle { position = fountain.GetChild(0).position, startLifetime = 1, lifetime = 0.6f };
		jet.SetParticles(new[] { particle }, 1);
		Frames(1);
		Assert.False(box.enabled);
		particle.lifetime = 0.4f;
		jet.SetParticles(new[] { particle }, 1);
		Frames(1);
		Assert.True(box.enabled);
		jet.SetParticles(new ParticleSystem.Particle[0], 0);
		Frames(1);
		Assert.False(box.enabled);
		// The water that landed starts its loop 0.166 s of game time later; 0.2 s dry fades it out.
		Frames(3);
		Assert.Contains("impact_hit_m_water_w_a_01_lp", Say("screen"));

		Frames(30);
		Assert.True(drop.transform.position.y < y);
		Frames(30);
		Assert.False(drop);	// it met the ground
		Assert.DoesNotContain("impact_hit_m_water_w_a_01_lp", Say("screen"));
		Frames(71);
		Assert.True(pier.state == Pier.State.Upper);	// it waits 5 s of game time, then rises
		Assert.Equal(1, Heard("foley_prop_bridge_w_b_01"));
		Frames(50);
		Assert.True(pier.state == Pier.State.Lower);
		Assert.Equal(2, Heard("foley_prop_bridge_w_b_01"));
		Assert.Equal(8, Heard("foley_prop_bridge_w_a_01"));
	}

	[Fact]
	public void A_raindrop_falls_and_stretches_by_the_square_of_the_time_scale_then_splashes_shrinks_and_goes_back()
	{
		Still(null, 0);
		RainPool rain = Object.FindObjectOfType<RainPool>();
		rain.enabled = false;
		Frames(60);	// the sky empties and the splashes are spent
		GameObject drop = rain.GetObjectForType(), below = rain.GetObjectForType();
		Transform streak = drop.transform.Find("Sprite");
		drop.transform.position = new Vector3(5, 3, 0);
		below.transform.position = new Vector3(6, MainCameraManager.UNDER_LIMIT - 1.5f, 0);	// below the ground, which it would hit first

		Frames(1);	// (-0.5, -15) a second, times 2 squared
		Assert.Equal(new Vector3(5 - 1 / 30f, 2, 0), drop.transform.position);
		Assert.Equal(15, streak.localScale.y, 3);
		Assert.False(below.activeSelf);
		Assert.Equal("RaindropDropped", below.tag);

		drop.transform.position = new Vector3(5, 0.5f, 0);
		Frames(2);	// into the ground, then the physics step splashes it before Update shrinks it
		Assert.Equal("RaindropDropped", drop.tag);
		Assert.False(drop.collider2D.enabled);
		Transform crown = Object.FindObjectsOfType<ParticleMonitor>().Single(m => m.name == "RaindropCrownFX").transform;
		Assert.Equal(new Vector3(5 - 1 / 30f, 0, 0), crown.position);
		Assert.Equal(10.5f, streak.localScale.y, 3);
		Assert.True(drop.activeSelf);
		Frames(3);
		Assert.False(drop.activeSelf);
		Assert.Equal(10, streak.localScale.y);

		GameObject edge = rain.GetObjectForType();
		edge.transform.position = new Vector3(-0.1f, MainCameraManager.UNDER_LIMIT - 1.5f, 0);	// past the bottom and the left edge at once
		Frames(1);
		var free = new System.Collections.Generic.List<GameObject>();
		for (GameObject d; (d = rain.GetObjectForType()) != null;) { free.Add(d); }
		Assert.Equal(free.Count, free.Distinct().Count());
	}
}
