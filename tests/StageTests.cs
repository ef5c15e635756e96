using System.Linq;
using quadelia;
using UnityEngine;
using Xunit;

/// <summary>The stage: waves from the pool, level-ups with their board, light and mist, camera controllers.</summary>
public class StageTests : GameTest
{
	static GameObject[] Waves()
	{
		return Object.FindObjectsOfType<GameObject>().Where(g => g.GetComponent<DestroyOnReset>() && g.name.StartsWith("Wave")).ToArray();
	}

	static string[] Stars(LevelHouse house)
	{
		return Enumerable.Range(1, 5).Select(i => house.transform.FindChild("star" + i).GetComponent<SpriteRenderer>().sprite.name).ToArray();
	}

	[Fact]
	public void Waves_stream_and_go_the_level_rises_after_LevelUpNum_waves_and_the_bridge_speeds_the_scroll()
	{
		Random.seed = 1;
		Play();
		Say("wait 6");
		GameObject first = Assert.Single(Waves());
		Assert.Equal("WavePool", first.transform.parent.name);
		Say("wait 16");	// three waves of level 0, then the first of level 1
		Assert.False(first);
		Assert.Equal(1, Object.FindObjectOfType<GameScroll>().getLevel());
		Assert.Equal(new[] { "StarOn", "StarOff", "StarOff", "StarOff", "StarOff" }, Stars(Object.FindObjectOfType<LevelHouse>()));
		Assert.Equal("RGBA(0.800, 0.800, 1.000, 1.000)", GameObject.Find("Directional light").GetComponent<Light>().color.ToString());
		Assert.Equal("RGBA(0.800, 0.800, 1.000, 0.300)", GameObject.Find("Mist").renderer.material.color.ToString());
		Assert.Equal(-2f, BackGroundMiddle.ScrollSpeed.x);
		Say("wait 6");	// the player passes the bridge's camera controller
		Assert.Equal(-2.5f, BackGroundMiddle.ScrollSpeed.x);
	}

	// A wave prefab whose "BGEnd" lies 0.2 (or end) to its right, so a standing camera takes one a frame.
	static GameObject Wave(string name, float end = 0.2f, System.Action<GameObject> fill = null)
	{
		return Host.Prefab(name, r =>
		{
			Transform bgEnd = new GameObject("BGEnd").transform;
			bgEnd.parent = r.transform;
			bgEnd.localPosition = new Vector3(end, 0, 0);
			fill?.Invoke(r);
		});
	}

	// A stage held still, seen by a small camera, with a player at the origin.
	static GameScroll Stage()
	{
		BackGroundMiddle.ScrollSpeed = Vector3.zero;
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>().orthographicSize = 1;	// takes waves up to x = 2.1
		camera.tag = "MainCamera";
		new GameObject("Player");
		return new GameObject("GameScroll").AddComponent<GameScroll>();
	}

	[Fact]
	public void Each_round_shows_every_wave_of_its_level_once_and_the_spawn_after_LevelUpNum_raises_the_level_with_its_board()
	{
		Scenes.Register();	// the level board
		Random.seed = 1;
		GameScroll scroll = Stage();
		scroll.TitleWave = Wave("T");
		scroll.ScrollWavesLV0 = new[] { Wave("A"), Wave("B"), Wave("C") };
		scroll.ScrollWavesLV1 = new[] { Wave("D"), Wave("E") };
		scroll.LevelUpNum = new[] { 6 };
		Program.Frames(12);

		GameObject[] shown = Object.FindObjectsOfType<GameObject>().Where(g => g.transform.FindChild("BGEnd") && g.name != "T(Clone)")
			.OrderBy(g => g.transform.position.x).ToArray();
		string rounds = string.Join(" ", new[] { 0, 3, 6, 8 }.Select((at, i) => string.Concat(shown.Skip(at).Take(i < 2 ? 3 : 2).Select(g => g.name[0]).OrderBy(c => c))));
		Assert.Equal("ABC ABC DE DE", rounds);
		Assert.Equal(1, scroll.getLevel());
		LevelHouse board = Assert.Single(Object.FindObjectsOfType<LevelHouse>());
		Assert.Same(shown[6].transform, board.transform.parent.parent);
		Assert.Equal(new[] { "StarOn", "StarOff", "StarOff", "StarOff", "StarOff" }, Stars(board));
	}

	// A wave prefab with "BGEnd" at end and a camera controller at x that sets the scroll speed when the player passes it.
	static GameObject Controlled(string name, float end, float x, float speed)
	{
		return Wave(name, end, r =>
		{
			CameraController controller = new GameObject("CameraController0").AddComponent<CameraController>();
			controller.transform.parent = r.transform;
			controller.transform.localPosition = new Vector3(x, 0, 0);
			controller.TriggerX = true;
			controller.ScrollSpeedMiddle = new Vector2(speed, 0);
		});
	}

	[Fact]
	public void A_camera_controller_passed_before_the_next_wave_comes_leaves_the_later_waves_controllers_working()
	{
		GameManager.BaseSpeed = 1;
		GameScroll scroll = Stage();
		scroll.TitleWave = Controlled("T", 10, 1, -1);
		scroll.ScrollWavesLV0 = new[] { Controlled("A", 0.2f, 0.1f, -3) };
		Program.Frames(1);
		GameObject.Find("Player").transform.position = new Vector3(2, 0, 0);
		Program.Frames(1);
		Assert.Equal(-1f, BackGroundMiddle.ScrollSpeed.x);
		GameObject.Find("T(Clone)").transform.position = new Vector3(-9.5f, 0, 0);	// its end comes in: the next wave
		Program.Frames(2);
		Assert.Equal(-3f, BackGroundMiddle.ScrollSpeed.x);
	}

	[Fact]
	public void Level_colours_ease_in_and_stop_at_the_last_a_mist_reset_drops_a_level_up_and_backward_time_greys_the_light()
	{
		Color[] colours = { Color.white, new Color(0.2f, 0.4f, 0.8f) };
		Light light = new GameObject("Light").AddComponent<Light>();
		Host.Set(light.gameObject.AddComponent<DirectionalLightController>(), "LevelColor", colours);
		GameObject mist = new GameObject("Mist");
		mist.AddComponent<SpriteRenderer>();
		mist.AddComponent<Mist>().LevelColor = colours;
		GameTimer.setTimeScale(0);
		Host.Step(0.1f);
		DirectionalLightController.LevelUp();
		Mist.LevelUp();
		Host.Step(0.125f);	// a quarter of the change time
		Assert.Equal("RGBA(0.800, 0.850, 0.950, 1.000)", light.color.ToString());
		Assert.Equal("RGBA(0.800, 0.850, 0.950, 1.000)", mist.renderer.material.color.ToString());
		Host.Step(0.4f);
		DirectionalLightController.LevelUp();
		Mist.LevelUp();
		Host.Step(0.3f);
		Host.Step(0.3f);
		Assert.Equal(colours[1], light.color);
		Assert.Equal(colours[1], mist.renderer.material.color);
		Mist.LevelUp();
		Mist.reset();
		Host.Step(0.3f);
		Assert.Equal(colours[0], mist.renderer.material.color);
		GameTimer.setTimeScale(-0.5f);	// halfway to the grey of (0.2 + 0.8) / 2
		Host.Step(0.1f);
		GameTimer.setTimeScale(0);
		Assert.Equal("RGBA(0.350, 0.450, 0.650, 1.000)", light.color.ToString());
	}
}
