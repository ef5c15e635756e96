/*
 * Builds the two scenes and their prefabs from a few layered helpers: Obj places an object under
 * an optional parent, Spr adds a sprite of the same name, Box adds a collider and layer, and
 * Button, Tile, Pot, MakeCrow, Opt and Wave build game parts on top of them. Register has to run
 * before any scene loads, since it registers the prefabs and hands BuildLogo and BuildGame to Host
 * as callbacks that run on load. Fields that components keep private are written through Set,
 * which passes name and value pairs to Host.Set. The stage's waves are prefabs kept in
 * GameScroll's arrays, each ending at its own BGEnd marker.
 */
using UnityEngine;
using UnityEngine.UI;
using submit;
using quadelia;

/// <summary>
/// The start: builds in code what Unity's scene and prefab files held, the scene "Logo", the game
/// scene "submit_Launchar_tate" and the prefabs, and registers them with the engine stand-in.
/// World layout: the main camera sees x 0 to 8 with the ground's top at y = 0; the GUI (time
/// slider, score and screens) lies around x = -100, seen by the GUI camera.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Layer numbers; each equals its index in LayerNames below.
	/// </summary>
	const int PLAYER = 8, GROUND = 9, ENEMY = 10, RAIN = 11;
	/// <summary>
	/// TILE is a ground tile's width and WAVE a wave's length; L, C and R are the GUI columns at x
	/// -100.7, -99.2 and -97.7.
	/// </summary>
	const float TILE = 2.4f, WAVE = 12f, GUI = -100f, L = GUI - 0.7f, C = GUI + 0.8f, R = GUI + 2.3f;
	/// <summary>
	/// FULL's five left edges cover 0 to 12, one whole wave; GAP drops the edge at 4.8, leaving a
	/// hole from 4.8 to 7.2.
	/// </summary>
	static readonly float[] FULL = { 0, TILE, 2 * TILE, 3 * TILE, 4 * TILE };
	static readonly float[] GAP = { 0, TILE, 3 * TILE, 4 * TILE };

	/// <summary>
	/// Registers both scenes and the prefabs that Resources.Load asks for; the host then loads
	/// "Logo".
	/// </summary>
	public static void Register()
	{
		// Each prefab is built by a callback that receives its root r.
		Host.RegisterAsset("Prefabs/SpriteChar", Host.Prefab("SpriteChar", r =>
		{
			r.AddComponent<SpriteRenderer>();
			r.AddComponent<SpriteChar>();
		}));
		// Every object in the fade is named "Fade", so Fade.DestroyAll spares them all.
		Host.RegisterAsset("submit/Prefabs/Fade", Host.Prefab("Fade", r =>
		{
			GameObject fade = Obj("Fade", r, 0, 0);
			fade.AddComponent<Image>();
			GameObject loading = Obj("Fade", fade, 0, 0);
			loading.AddComponent<Image>();
			loading.AddComponent<Rot>();
			fade.AddComponent<Fade>().loadingObj = loading;
		}));
		Host.RegisterAsset("quadelia/Prefabs/LevelBoard", Host.Prefab("LevelBoard", r =>
		{
			r.AddComponent<SpriteRenderer>().sprite = Host.Sprite("LevelBoard");
			r.AddComponent<DestroyOnReset>();
			// LevelFont sits 3 above the board and carries LevelHouse, with five star sprites
			// under it.
			GameObject font = Spr("LevelFont", r, 0, 3);
			LevelHouse house = font.AddComponent<LevelHouse>();
			house.StarOnSprite = Host.Sprite("StarOn");
			house.StarOffSprite = Host.Sprite("StarOff");
			for(int i = 1; i <= 5; i++)
			{
				// Star x is 0.4i - 1.2, giving -0.8, -0.4, 0, 0.4 and 0.8, centred on the font and
				// 0.4 below it.
				Spr("star" + i, font, 0.4f * i - 1.2f, -0.4f);
			}
		}));
		Host.RegisterAsset("quadelia/Prefabs/WaterDrop", Host.Prefab("WaterDrop", r =>
		{
			// Drops are hazards: the Enemy layer, a 0.15 by 0.2 collider and a body.
			r.layer = ENEMY;
			r.AddComponent<SpriteRenderer>().sprite = Host.Sprite("WaterDrop");
			r.AddComponent<BoxCollider2D>().size = new Vector2(0.15f, 0.2f);
			r.AddComponent<Rigidbody2D>();
			r.AddComponent<WaterDrop>();
		}));
		// Only the names and builders are stored here; each builder runs when its scene loads.
		Host.RegisterScene("Logo", BuildLogo);
		Host.RegisterScene("submit_Launchar_tate", BuildGame);
	}

	static void BuildLogo()
	{
		Cam("Main Camera", 0, 0, 0).tag = "MainCamera";
		LogoManager logo = Spr("Logo", null, 0, 0).AddComponent<LogoManager>();
		logo.fennefenSprite = Host.Sprite("LogoFirst");
		logo.briverexSprite = Host.Sprite("LogoSecond");
	}

	static void BuildGame()
	{
		// Layers: the defaults, then Player, Ground, Enemy and Rain. A true entry makes a pair
		// ignore each other: rain only splashes on the player, the ground and the hazards, and
		// hazards pass through each other.
		LayerManager layers = Obj("LayerManager", null, 0, 0).AddComponent<LayerManager>();
		// Twelve names, so Player, Ground, Enemy and Rain land at indexes 8 to 11; the empty names
		// fill unused slots.
		layers.LayerNames = new string[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Ground", "Enemy", "Rain" };
		layers.LayerLength = layers.LayerNames.Length;
		// One row per layer, each with one flag per layer, all false at first.
		layers.layerCollision = new LayerManager.LayerCollision[layers.LayerLength];
		for(int i = 0; i < layers.LayerLength; i++)
		{
			layers.layerCollision[i] = new LayerManager.LayerCollision();
			layers.layerCollision[i].targetLayer = new bool[layers.LayerLength];
		}
		foreach(int other in new int[] { 0, 1, 2, 4, 5, RAIN })
		{
			// Columns run in reverse: a layer's flag sits at LayerLength - layer - 1, so Rain's
			// column is 12 - 11 - 1 = 0.
			layers.layerCollision[other].targetLayer[layers.LayerLength - RAIN - 1] = true;
		}
		// Enemy's own column is 12 - 10 - 1 = 1.
		layers.layerCollision[ENEMY].targetLayer[layers.LayerLength - ENEMY - 1] = true;

		// Sound: one AudioSource child per clip name that the code plays.
		GameObject sound = Obj("SoundManager", null, 0, 0);
		SoundManager soundManager = sound.AddComponent<SoundManager>();
		sound.AddComponent<AudioFilter>();
		GameObject bgmObj = Obj("BGMManager", sound, 0, 0);
		BGMManager bgm = soundManager.bgmManager = bgmObj.AddComponent<BGMManager>();
		string[] bgms = { "m00_title_rain_intro_loop_sus", "m01_stage_rain_intro_loop_sus" };
		bgm.EditorLoopFlag = new bool[bgms.Length];
		for(int i = 0; i < bgms.Length; i++)
		{
			// Thirty-second looping music clips, each with a low-pass filter; the i-th name
			// matches the i-th volume and fade-out slot.
			Audio(bgms[i], bgmObj, 30, true).gameObject.AddComponent<AudioLowPassFilter>();
			bgm.EditorVolume[i] = 0.8f;
			bgm.EditorFadeOut[i] = 1;
		}
		GameObject seObj = Obj("SEManager", sound, 0, 0);
		SEManager se = soundManager.seManager = seObj.AddComponent<SEManager>();
		// Sound-effect names; a name ending in _lp marks a looping clip.
		string[] ses = ("env_rain_s_w_01_lp foley_prop_bridge_w_a_01 foley_prop_bridge_w_b_01 foley_prop_clock_bell_w_a_01 " +
			"foley_prop_pendulum_w_a_01 foley_prop_pendulum_w_b_01 foley_prop_wheel_w_a_01 foley_prop_wheel_w_a_02 " +
			"foley_prop_wheel_w_a_03 fx_good_w_d_01 fx_spark_w_a_01 fx_spark_w_a_02 fx_spark_w_a_03 fx_spark_w_b_01 " +
			"fx_water_shot_w_a_01 impact_fall_clay_w_a_01 impact_fall_fly_w_a_01 impact_fall_water_w_a_01 " +
			"impact_fall_water_w_b_01 impact_fall_wood_w_a_01 impact_hit_m_clay_w_a_01 impact_hit_m_clay_w_b_01 " +
			"impact_hit_m_pendulum_w_a_01 impact_hit_m_spear_w_a_01 impact_hit_m_w_d_01 impact_hit_m_water_w_a_01_lp " +
			"impact_hit_m_wood_w_a_01 impact_hit_s_water_w_a_01 impact_hit_s_water_w_b_01 impact_hit_s_water_w_c_01 " +
			"me_speedDown me_speedUp ui_touch_cancel_w_f_01 ui_touch_enter_w_l_01 ui_touch_hold_w_a_01_lp " +
			"ui_touch_hold_w_b_01_lp").Split(' ');
		for(int i = 0; i < ses.Length; i++)
		{
			// One-second clips, looping only for names ending in _lp; every slot fades in over 2
			// and out over 0.5.
			GameObject clip = Audio(ses[i], seObj, 1, ses[i].EndsWith("_lp")).gameObject;
			se.EditorVolume[i] = 1;
			se.EditorFadeName[i] = ses[i];
			se.EditorFadeIn[i] = 2;
			se.EditorFadeOut[i] = 0.5f;
			// Only the first clip, the rain loop, gets FadeSound.
			if(i == 0)
			{
				clip.AddComponent<FadeSound>();
			}
			if(ses[i] == "impact_hit_m_water_w_a_01_lp")
			{
				// The fountains fade this loop by handle, which needs parallel slots.
				se.IsParallelPlayLimited[i] = true;
				// At most three copies play at once, and this loop is muted on pause.
				se.EditorParallelPlayLimit[i] = 3;
				clip.AddComponent<MuteSEOnPause>();
			}
		}
		GameObject env = Obj("SoundEnvInterface", null, 0, 0);
		env.AddComponent<SoundEnvInterface>();
		env.AddComponent<SoundEnvInterfaceIOS>();
		env.AddComponent<SoundEnvInterfaceAndroid>();
		env.AddComponent<AndroidInterface>();

		GameObject gm = Obj("GameManager", null, 0, 0);
		gm.AddComponent<GameManager>();
		ScoreManager scores = gm.AddComponent<ScoreManager>();
		// Default easy ranking: ten names with scores 500, 450 and so on down to 50 (500 - 50 ×
		// 9).
		string[] names = { "Aoi", "Ren", "Sora", "Yuki", "Hana", "Kai", "Mio", "Riku", "Nao", "Rin" };
		for(int i = 0; i < names.Length; i++)
		{
			scores.InitRankNameEasy[i] = names[i];
			scores.InitRankScoreEasy[i] = 500 - 50 * i;
		}
		gm.AddComponent<PopupWindow>();
		gm.AddComponent<FrameSkipManager>();
		gm.AddComponent<quadelia.GameTimer>();
		gm.AddComponent<RevVer>();
		gm.AddComponent<DebugWindow>();
		gm.AddComponent<melvizo.sub_DebugWindow>();
		gm.AddComponent<Pauser>();

		// Cameras: CameraAspectLock keeps the game 8 units wide right of the slider's strip.
		GameObject main = Cam("MainCamera", 4, 1.6f, 0);
		main.tag = "MainCamera";
		main.AddComponent<MainCameraManager>();
		main.AddComponent<MainCameraPosition>();
		main.AddComponent<CameraAspectLock>();
		// The GUI camera looks at x -100 with depth 1, drawing after the main camera's depth 0.
		Camera guiCamera = Cam("GUICamera", GUI, 0, 1).GetComponent<Camera>();

		// The slider's strip is 160 pixels wide; its boards hold the markers for the pause button
		// and the score.
		GameObject slider = Spr("TimeSlider", null, 0, 0);
		slider.AddComponent<TimeSliderPosition>().PixelWidth = 160;
		foreach(string side in new string[] { "L", "R" })
		{
			// Two boards, L and R, each with markers 0.35 above and 0.15 below its centre for the
			// pause button and the score.
			GameObject board = Spr("ScoreBoard" + side, slider, 0, 2.5f);
			Obj("PauseButtonPos" + side, board, 0, 0.35f);
			Obj("ScorePos" + side, board, 0, -0.15f);
		}
		// The knob's collider is 2.51 by 0.5; it travels between y -2.9 and 1.9, a span of 4.8.
		TimeSlider knob = Box("TimeSliderKnob", slider, 0, 0, 2.51f, 0.5f, 0).AddComponent<TimeSlider>();
		knob.MaxPosY = 1.9f;
		knob.MinPosY = -2.9f;
		knob.SoundEpsilonLength = 0.1f;
		knob.SoundFinishTime = 0.2f;
		knob.FallSELength = 1;
		knob.FallTime = 0.5f;
		GameObject ripple = Spr("TimeSliderRipple", slider, 0, -0.5f);
		ripple.AddComponent<Animator>();
		ripple.AddComponent<TimeSliderRipple>();
		// A 0.5 square pause button at the origin; sub_FrameSkipPause is handed the PauseButton on
		// the same object.
		GameObject pause = Box("PauseButton", null, 0, 0, 0.5f, 0.5f, 0);
		pause.AddComponent<sub_FrameSkipPause>().m_PauseButton = pause.AddComponent<PauseButton>();
		GameObject score = Obj("Score", null, 0, 0);
		// Score digits 28 wide, centred.
		Font(score, 28, SpriteFont.Align.Center);
		score.AddComponent<ScorePosition>();
		GameObject mask = Spr("FadeMask", null, GUI, 0);
		// The mask starts as fully transparent black.
		mask.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
		mask.AddComponent<FadeMask>();
		// FPS text at x -95.7, y 3, starting empty.
		Text("FPSCounter", null, R + 2, 3, "").gameObject.AddComponent<FPSCounter>();

		// Title screen.
		GameObject title = Obj("TitleScreen", null, 0, 0);
		title.AddComponent<TitleScreen>();
		GameObject screen = Obj("Screen", title, 0, 0);
		Spr("TitleLogo", screen, C, 1.2f);
		// StartButton keeps TitleInterface's default state; the other two buttons set Ranking and
		// Option.
		GameObject start = Button("StartButton", screen, C, -1.2f);
		start.AddComponent<TitleInterface>();
		Spr("TouchToStart", start, 0, -0.5f).AddComponent<Animation>();
		Button("RankingButton", screen, L, -2.4f).AddComponent<TitleInterface>().mState = TitleInterface.JumpState.Ranking;
		Button("OptionButton", screen, R, -2.4f).AddComponent<TitleInterface>().mState = TitleInterface.JumpState.Option;

		// Result screen.
		GameObject result = Obj("ResultScreen", null, 0, 0);
		result.AddComponent<ResultScreen>();
		screen = Obj("Screen", result, 0, 0);
		// The score text starts at "0", above the three buttons.
		Text("ScoreText", screen, C, 0.8f, "0");
		Spr("NewRecordFont", screen, C, 1.8f);
		// RestartButton keeps ResultInterface's default state; BackToTitleButton sets Title.
		Button("RestartButton", screen, L, -1.4f).AddComponent<ResultInterface>();
		Button("BackToTitleButton", screen, R, -1.4f).AddComponent<ResultInterface>().mState = ResultInterface.JumpState.Title;
		GameObject twitter = Button("TwitterButton", screen, C, -2.5f);
		// The Twitter button gets a GUI_Button, given the GUI camera and a 0.9 press scale.
		c03t05.GUI_Button tap = twitter.AddComponent<c03t05.GUI_Button>();
		tap.GUICamera = guiCamera;
		tap.PushScale = 0.9f;
		twitter.AddComponent<TwitterButton>();

		// Ranking screen: ten cells of name and score.
		GameObject ranking = Obj("RankingScreen", null, 0, 0);
		ranking.AddComponent<RankingScreen>();
		screen = Obj("Screen", ranking, 0, 0);
		for(int i = 1; i <= 10; i++)
		{
			// Rows fall 0.45 apart: RankingCell1 at y 2.45 down to RankingCell10 at -1.6.
			GameObject cell = Obj("RankingCell" + i, screen, C, 2.9f - 0.45f * i);
			Text("Name", cell, -1.5f, 0, "");
			// Each row's name sits 1.5 left of the cell and its score, 24 wide and right-aligned,
			// 2.5 right of it.
			Font(Obj("Score", cell, 2.5f, 0), 24, SpriteFont.Align.Right);
		}
		// The back button sits at x -96.2, right of the R column.
		Button("RankingBackButton", screen, R + 1.5f, -2.6f).AddComponent<RankingInterface>();

		// Option and pause screens: "Screen" holds what both show, the volume and layout icons.
		GameObject option = Obj("OptionPauseScreen", null, 0, 0);
		option.AddComponent<OptionPauseScreen>();
		screen = Obj("Screen", option, 0, 0);
		Spr("OptionBoard", screen, C, 0);
		// Opt adds each icon name as a sprite child of the button, in order: four for BGM and SE,
		// two for layout.
		Opt("BGMButton", screen, L, 1.6f, OptionPauseInterface.ButtonSpieces.BGM, "BGMButton0", "BGMButton1", "BGMButton2", "BGMButton3");
		Opt("SEButton", screen, C, 1.6f, OptionPauseInterface.ButtonSpieces.SE, "SEButton0", "SEButton1", "SEButton2", "SEButton3");
		Opt("LayoutButton", screen, R, 1.6f, OptionPauseInterface.ButtonSpieces.Layout, "LayoutButtonL", "LayoutButtonR");
		GameObject optionScreen = Obj("OptionScreen", option, 0, 0);
		GameObject credit = Obj("CreditScreen", option, 0, 0);
		// The name button also carries a TextMesh and InputPlayerName.
		GameObject playerName = Button("PlayerName", optionScreen, C, 0.4f);
		playerName.AddComponent<TextMesh>();
		playerName.AddComponent<InputPlayerName>();
		// Both credit buttons are given the same two objects, OptionScreen and CreditScreen.
		Set(Opt("CreditButton", optionScreen, L, -1.4f, OptionPauseInterface.ButtonSpieces.Credit), "m_ObjOptionPauseScreen", optionScreen, "m_ObjCreditScreen", credit);
		Opt("OptionBackButton", optionScreen, R, -1.4f, OptionPauseInterface.ButtonSpieces.OptionBack);
		Text("CreditText", credit, C, 0.5f, "Credits");
		Set(Opt("CreditBackButton", credit, C, -1.4f, OptionPauseInterface.ButtonSpieces.CreditBack), "m_ObjOptionPauseScreen", optionScreen, "m_ObjCreditScreen", credit);
		// The credit screen starts hidden.
		credit.SetActive(false);
		// The pause buttons sit in their own PauseScreen under the same OptionPauseScreen.
		GameObject pauseScreen = Obj("PauseScreen", option, 0, 0);
		Opt("ResumeButton", pauseScreen, C, 0.2f, OptionPauseInterface.ButtonSpieces.PauseBack);
		Opt("RetryButton", pauseScreen, L, -1.4f, OptionPauseInterface.ButtonSpieces.PauseRetry);
		Opt("PauseTitleButton", pauseScreen, R, -1.4f, OptionPauseInterface.ButtonSpieces.PauseTitle);

		// The player falls from its reset point onto the ground; its feet are 0.3 below it.
		GameObject player = Obj("Player", null, 0.5f, 0.9f);
		player.layer = PLAYER;
		player.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.6f);
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<Animator>();
		player.AddComponent<AnimeSpeedChanger>();
		player.AddComponent<Pauser>();
		// Extent is half the collider size; Set returns the Player so FootPos can follow, placing
		// the feet at the collider's bottom.
		Set(player.AddComponent<Player>(), "Extent", new Vector3(0.3f, 0.3f, 0)).FootPos = new Vector2(0, -0.3f);
		Spr("Sprite", player, 0, 0).AddComponent<SpriteBlur>();

		// The stage: the title wave, then waves of two levels, each with "BGEnd" where the next
		// one joins. Level 0 runs three waves before level 1.
		GameObject unit = Host.Prefab("FountainUnit", r =>
		{
			r.layer = ENEMY;
			r.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 1.2f);
			GameObject water = Obj("Water", r, 0, 0);
			water.AddComponent<ParticleSystem>();
			Set(water.AddComponent<FountainParticle>(), "ParentFountainUnit", r);
			r.AddComponent<FountainUnit>().Extent = new Vector3(0.15f, 0.6f, 0);
		});
		GameObject scroll = Obj("GameScroll", null, 0, 0);
		// The middle layer scrolls at -2 along x; the bridge wave's CameraController sets -2.5.
		scroll.AddComponent<BackGroundMiddle>().ScrollSpeedEdit = new Vector3(-2, 0, 0);
		scroll.AddComponent<Pauser>();
		GameScroll stage = scroll.AddComponent<GameScroll>();
		stage.LevelUpNum = new int[] { 3 };
		// While the title shows, its tiles move on to "BGEnd" and push it, so no wave comes.
		stage.TitleWave = Wave("TitleWave", 6 * TILE, new float[0], w =>
		{
			// Six TitleGround tiles take the place of FULL's, so the title wave is 6 × 2.4 = 14.4
			// long.
			for(int i = 0; i < 6; i++)
			{
				Tile(w, i * TILE).AddComponent<TitleGround>().Width = TILE;
			}
		});
		stage.ScrollWavesLV0 = new GameObject[]
		{
			Wave("WaveCrow", WAVE, FULL, w =>
			{
				// The first crow gets isAim and no velocity; the second, moving at (-3, -2.4),
				// drops the pot made just before it, with DropRange 0.6.
				Set(MakeCrow(w, 8, 3.6f, Vector3.zero), "isAim", true);
				Flowerpot held = Pot(w, 8.5f, 2.6f);
				Set(MakeCrow(w, 10, 3.8f, new Vector3(-3, -2.4f, 0)), "isDropper", true, "DropObject", held.gameObject, "DropRange", 0.6f);
				Spr("Leaf", w, 6, 4).AddComponent<FallObjectKari>();
			}),
			Wave("WaveFlowerpot", WAVE, FULL, w =>
			{
				// The building draws on Default at order -1, before sprites at order 0 in that
				// layer.
				SetSortingLayer building = Spr("Building", w, 6, 2.5f).AddComponent<SetSortingLayer>();
				building.LayerName = "Default";
				building.OrderInLayer = -1;
				Spr("Sign", w, 3, 3).AddComponent<SignCarb>().Amplitude = 1;
				// A pot with ActiveRange 0.3; the next pot, at the window's position, is the one
				// the window throws.
				Set(Pot(w, 5, 2.8f), "ActiveRange", 0.3f);
				Flowerpot thrown = Pot(w, 9, 2.5f);
				GameObject window = Spr("Window", w, 9, 2.5f);
				window.AddComponent<Animator>();
				// The window throws it at (-1.5, 1) with the Flowerpot2 sprite.
				Set(window.AddComponent<Window>(), "ThrownObject", thrown.gameObject, "ThrownObjectSprite", Host.Sprite("Flowerpot2"), "mVelocity", new Vector3(-1.5f, 1, 0));
			}),
			Wave("WaveWater", WAVE, GAP, w =>
			{
				// The wind over the gap lifts the player at normal speed and lets it sink when slow.
				GameObject wind = Obj("WindField", w, 6, 0.5f);
				// The wind box is 3.6 wide around x 6, spanning 4.2 to 7.8 and so covering the gap
				// from 4.8 to 7.2; it pushes up with strength 3.
				wind.AddComponent<BoxCollider2D>().size = new Vector2(3.6f, 3);
				wind.AddComponent<WindField>().WindStrength = new Vector2(0, 3);
				Fountain fountain = Set(Obj("Fountain", w, 1, 0).AddComponent<Fountain>(), "Unit", unit);
				fountain.Length = 3;
				// Three units, each with WaitEnd 0.5 past its WaitStart, staggered by 0.2.
				fountain.WaitStart = new float[] { 0, 0.2f, 0.4f };
				fountain.WaitEnd = new float[] { 0.5f, 0.7f, 0.9f };
				Spr("Gutter", w, 9.6f, 3.7f);
				// The spawner sits 0.2 below the gutter; the first drop comes after 0.5, then at
				// Frequency 1.5.
				WaterDropSpawner spawner = Obj("WaterDropSpawner", w, 9.6f, 3.5f).AddComponent<WaterDropSpawner>();
				spawner.UntilFirstRespawn = 0.5f;
				spawner.Frequency = 1.5f;
			}),
		};
		stage.ScrollWavesLV1 = new GameObject[]
		{
			Wave("WaveClock", WAVE, FULL, w =>
			{
				// These two crows are the clock's targets.
				GameObject[] crows = { MakeCrow(w, 8, 3.8f, new Vector3(-3, -3, 0)).gameObject, MakeCrow(w, 9, 3.6f, new Vector3(-2, -3, 0)).gameObject };
				GameObject clock = Spr("Clock", w, 7, 3.2f);
				// No controller asset: the clock's animator starts in the state its controller enters.
				clock.AddComponent<Animator>().Play("ClockIdle", 0, 0);
				// CenterPosition lies 0.4 above the clock's origin; the choshin and tanshin
				// sprites sit at the origin.
				Set(clock.AddComponent<Clock>(), "TargetCrows", crows, "CenterPosition", new Vector3(0, 0.4f, 0));
				Spr("choshin", clock, 0, 0);
				Spr("tanshin", clock, 0, 0);
				clock.AddComponent<Tanshin>();
				GameObject pendulum = Spr("Pendulum", w, 3.5f, 3.8f);
				// The pendulum's weight, a 0.5 hazard box, hangs 3.3 below its pivot.
				Box("Weight", pendulum, 0, -3.3f, 0.5f, 0.5f, ENEMY);
				pendulum.AddComponent<Pendulum>();
			}),
			Wave("WaveWheel", WAVE, FULL, w =>
			{
				GameObject wheel = Spr("Waterwheel", w, 6, 1.6f);
				GameObject parts = Obj("Parts", wheel, 0, 0);
				Spr("hub", parts, 0, 0);
				for(int i = 0; i < 4; i++)
				{
					// Four wings at radius 1.4 and angles 0, 90, 180 and 270 degrees: (1.4, 0),
					// (0, 1.4), (-1.4, 0) and (0, -1.4).
					Box("wing", parts, 1.4f * Mathf.Cos(i * Mathf.PI / 2), 1.4f * Mathf.Sin(i * Mathf.PI / 2), 0.4f, 0.4f, ENEMY);
				}
				// The wheel gets rotate rate 60; the strut gets mIsChangeColor.
				wheel.AddComponent<Waterwheel>().mAddRotateRate = 60;
				Set(Spr("Strut", w, 6, 0.8f).AddComponent<WaterWheelStrut>(), "mIsChangeColor", true);
				// The wire sparks, and hurts, while its curve is at 1: from 0.61 to 0.9 of each cycle.
				GameObject wire = Box("Wire", w, 10, 1, 1.6f, 0.2f, ENEMY);
				wire.AddComponent<ParticleSystem>();
				wire.AddComponent<Wire>().ElecCurve = Curve(0, 0, 0.6f, 0, 0.61f, 1, 0.9f, 1, 0.91f, 0, 1, 0);
				// The barrel starts at (11, 2) moving at (-1, 0); RootPos 0.25 down is the bottom
				// edge of its 0.5 box.
				BoundObject barrel = Box("Barrel", w, 11, 2f, 0.5f, 0.5f, ENEMY).AddComponent<BoundObject>();
				barrel.Gravity = -3;
				barrel.TargetBoundHeight = 2;
				barrel.RootPos = new Vector2(0, -0.25f);
				barrel.mDefaultVelocity = new Vector2(-1, 0);
			}),
			Wave("WaveBridge", WAVE, GAP, w =>
			{
				// The drawbridge's part is ground over the gap.
				GameObject bridge = Obj("DrawBridge", w, 2 * TILE, 0);
				bridge.AddComponent<Animator>();
				bridge.AddComponent<DrawBridgeAnima>();
				GameObject pier = Obj("Pier", bridge, 0, 0);
				pier.AddComponent<Pier>().mState = Pier.State.Lower;
				GameObject part = Box("PierParts", pier, 0, 0, TILE, 0.3f, GROUND);
				// The part's collider is TILE wide and 0.3 thick, centred at (1.2, -0.15), so it
				// spans x 4.8 to 7.2 with its top at 0, filling the gap level with the tiles.
				part.GetComponent<BoxCollider2D>().center = new Vector2(TILE / 2, -0.15f);
				part.AddComponent<PierParts>();
				// Once the player passes it, the stage scrolls a little faster.
				CameraController faster = Obj("CameraController0", w, 6, 0).AddComponent<CameraController>();
				faster.TriggerX = true;
				faster.ScrollSpeedMiddle = new Vector2(-2.5f, 0);
				Spr("Leaf", w, 9, 4).AddComponent<FallObjectKari>();
			}),
		};

		// Backgrounds: far and near layers that shift their textures, and a middle layer of tiles
		// that move on to its own "BGEnd".
		GameObject far = Spr("FarBG", null, 4, 2);
		// The far layer moves at 0.06 with ScrollFar's mSpeedX 1; the near layer's ScrollNear uses
		// 0.2 and a constant 0.1.
		far.AddComponent<BackGroundFar>().ScrollSpeedEdit = new Vector3(0.06f, 0, 0);
		Set(far.AddComponent<ScrollFar>(), "mSpeedX", 1f);
		far.AddComponent<Pauser>();
		GameObject near = Spr("NearBG", null, 4, 1.6f);
		// ScrollNear shifts the shared material, the asset the inspector gave the renderer.
		Renderer nearRenderer = near.GetComponent<Renderer>();
		// Points sharedMaterial at the material the renderer draws with.
		nearRenderer.sharedMaterial = nearRenderer.material;
		Set(near.AddComponent<ScrollNear>(), "mSpeedX", 0.2f, "mConstSpeedX", 0.1f);
		near.AddComponent<Pauser>();
		GameObject middle = Obj("GameMainBG", null, 0, 0);
		middle.AddComponent<ScrollMiddle>();
		middle.AddComponent<Pauser>();
		for(int i = 0; i < 5; i++)
		{
			// Five tiles from 0 to 12 with BGEnd at 12, one tile past the last left edge at 9.6.
			Spr("MainBG", middle, i * TILE, 1.5f).AddComponent<GameMainBackGround>().Width = TILE;
		}
		Obj("BGEnd", middle, 5 * TILE, 0);
		GameObject light = Obj("Directional light", null, 0, 0);
		light.AddComponent<Light>();
		// One light colour and one mist colour per level, the mist's alpha rising 0.2, 0.3, 0.4.
		Set(light.AddComponent<DirectionalLightController>(), "LevelColor", new Color[] { Color.white, new Color(0.8f, 0.8f, 1), new Color(0.6f, 0.6f, 0.9f) });
		light.AddComponent<Pauser>();
		Spr("Mist", null, 4, 1.6f).AddComponent<Mist>().LevelColor = new Color[] { new Color(1, 1, 1, 0.2f), new Color(0.8f, 0.8f, 1, 0.3f), new Color(0.6f, 0.6f, 0.9f, 0.4f) };
		GameObject leaf = Obj("HighscoreSeedLeaf", null, 0, 0);
		// The leaf has a 0.5 by 1 collider, with its sprite 0.5 above its origin.
		leaf.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1);
		leaf.AddComponent<HighscoreSeedLeaf>();
		leaf.AddComponent<Pauser>();
		Spr("Leaf", leaf, 0, 0.5f);

		// Pools: one effect prefab per name that FXPool asks for, the raindrops and the
		// converging particles.
		string[] effects = ("RaindropCrownFX SoulSplashFX FlowerpotBrokenFX FlowerpotVanishFX DamageFX ClockRangFX " +
			"BloomingRFX BloomingLFX WaterDropFX WaterDropDamageFX ElectricFX HighscoreFX").Split(' ');
		GameObject fx = Obj("FXPool", null, 0, 0);
		FXPool pool = fx.AddComponent<FXPool>();
		// objectPrefabs follows the order of the names above.
		pool.objectPrefabs = new GameObject[effects.Length];
		for(int i = 0; i < effects.Length; i++)
		{
			// A per-iteration local, so each build callback reads its own name even if it runs
			// after the loop has moved on.
			string effect = effects[i];
			pool.objectPrefabs[i] = Host.Prefab(effect, r =>
			{
				r.AddComponent<SpriteRenderer>();
				r.AddComponent<ParticleSystem>();
				r.AddComponent<ParticleMonitor>();
				if(effect.StartsWith("Blooming"))
				{
					r.AddComponent<RoundParticle>();
				}
				if(effect == "SoulSplashFX")
				{
					// SoulSplashFX's extra Y falls from 1 at time 0 to 0 at time 1.
					r.AddComponent<MoveParticle>().CurveAdditiveY = Curve(0, 1, 1, 0);
				}
				if(effect == "HighscoreFX")
				{
					r.AddComponent<Animator>();
				}
			});
		}
		fx.AddComponent<Pauser>();
		GameObject rain = Obj("RainPool", null, 0, 0);
		// Up to 60 raindrops, each on the Rain layer with a thin 0.05 by 0.3 collider.
		Set(rain.AddComponent<RainPool>(), "maxEmission", 60, "raindropPrefab", Host.Prefab("Raindrop", r =>
		{
			r.layer = RAIN;
			r.AddComponent<BoxCollider2D>().size = new Vector2(0.05f, 0.3f);
			r.AddComponent<Rigidbody2D>();
			r.AddComponent<Raindrop>();
			Spr("Sprite", r, 0, 0);
		}));
		rain.AddComponent<Pauser>();
		GameObject convergence = Obj("ConvergenceParticlePool", null, 4, 2);
		// Up to 20 particles; one linear 0-to-1 curve object is shared by movement, size and
		// alpha.
		Set(convergence.AddComponent<ConvergenceParticlePool>(), "maxEmission", 20, "convergencePrefab", Host.Prefab("ConvergenceParticle", r =>
		{
			r.AddComponent<SpriteRenderer>();
			ConvergenceParticle particle = r.AddComponent<ConvergenceParticle>();
			particle.startColor = new Color[] { Color.white };
			particle.colorVariationLength = 1;
			particle.moveCurve = particle.sizeCurve = particle.alphaCurve = Curve(0, 0, 1, 1);
		})).setActive(true);
		convergence.AddComponent<Pauser>();
	}

	/// <summary>
	/// A wave prefab: it scrolls with the middle layer, pauses, goes on reset, has ground tiles at
	/// the given left edges and "BGEnd" at its length.
	/// </summary>
	static GameObject Wave(string name, float length, float[] tiles, System.Action<GameObject> fill)
	{
		// Order inside the prefab: scroll, pause and reset components, ground tiles, BGEnd at the
		// length, then the wave's own contents.
		return Host.Prefab(name, r =>
		{
			r.AddComponent<ScrollMiddle>();
			r.AddComponent<Pauser>();
			r.AddComponent<DestroyOnReset>();
			foreach(float x in tiles)
			{
				Tile(r, x);
			}
			Obj("BGEnd", r, length, 0);
			fill(r);
		});
	}

	// A ground tile from x to x + TILE, its top at y = 0.
	static GameObject Tile(GameObject wave, float x)
	{
		// The collider is shifted by half its size, (1.2, -1), so the tile's origin is its
		// top-left corner and the 2-tall box hangs below y 0.
		GameObject tile = Box("Ground", wave, x, 0, TILE, 2, GROUND);
		tile.GetComponent<BoxCollider2D>().center = new Vector2(TILE / 2, -1);
		tile.AddComponent<GroundKari>();
		return tile;
	}

	static Crow MakeCrow(GameObject wave, float x, float y, Vector3 velocity)
	{
		GameObject crow = Box("Crow", wave, x, y, 0.5f, 0.3f, ENEMY);
		crow.AddComponent<Rigidbody2D>();
		crow.AddComponent<Animator>();
		// Each crow gets the given velocity and ReturnRate 6.
		return Set(crow.AddComponent<Crow>(), "Velocity", velocity, "ReturnRate", 6f);
	}

	static Flowerpot Pot(GameObject wave, float x, float y)
	{
		GameObject pot = Box("Flowerpot", wave, x, y, 0.4f, 0.4f, ENEMY);
		pot.AddComponent<Rigidbody2D>();
		// Pots get a 0.4 box, a body and GravityRate 3.
		return Set(pot.AddComponent<Flowerpot>(), "GravityRate", 3f);
	}

	/// <summary>
	/// Icon sprites are added at the button's centre in the order given, before the interface is
	/// attached.
	/// </summary>
	static OptionPauseInterface Opt(string name, GameObject parent, float x, float y, OptionPauseInterface.ButtonSpieces kind, params string[] icons)
	{
		GameObject button = Button(name, parent, x, y);
		foreach(string icon in icons)
		{
			Spr(icon, button, 0, 0);
		}
		OptionPauseInterface o = button.AddComponent<OptionPauseInterface>();
		o.ButtonSpiece = kind;
		return o;
	}

	static GameObject Button(string name, GameObject parent, float x, float y)
	{
		// Every button is a 1.2 by 0.6 box on the default layer 0.
		return Box(name, parent, x, y, 1.2f, 0.6f, 0);
	}

	static SpriteFont Font(GameObject g, float width, SpriteFont.Align alignment)
	{
		SpriteFont font = g.AddComponent<SpriteFont>();
		// Slot i uses the sprite named i.ToString(), so the index 0 to 9 matches the digit.
		font.Sprites = new Sprite[10];
		for(int i = 0; i < 10; i++)
		{
			font.Sprites[i] = Host.Sprite(i.ToString());
		}
		font.FontWidth = width;
		font.Alignment = alignment;
		return font;
	}

	static GameObject Cam(string name, float x, float y, float depth)
	{
		GameObject g = new GameObject(name);
		// z -10 puts the camera in front of objects at z 0; orthographic size 3.2 is half the
		// height, so the view is 6.4 tall.
		g.transform.position = new Vector3(x, y, -10);
		Camera camera = g.AddComponent<Camera>();
		camera.orthographicSize = 3.2f;
		camera.depth = depth;
		return g;
	}

	static AudioSource Audio(string clip, GameObject parent, int seconds, bool loop)
	{
		AudioSource audio = Obj(clip, parent, 0, 0).AddComponent<AudioSource>();
		// A silent mono clip at 44100 Hz of 44100 × seconds samples: 1,323,000 for 30 s.
		audio.clip = AudioClip.Create(clip, 44100 * seconds, 1, 44100, false);
		audio.loop = loop;
		return audio;
	}

	static TextMesh Text(string name, GameObject parent, float x, float y, string text)
	{
		TextMesh mesh = Obj(name, parent, x, y).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	// A sprite with a box collider on a layer.
	static GameObject Box(string name, GameObject parent, float x, float y, float w, float h, int layer)
	{
		GameObject g = Spr(name, parent, x, y);
		g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		g.layer = layer;
		return g;
	}

	// An object with a blank sprite of its own name.
	static GameObject Spr(string name, GameObject parent, float x, float y)
	{
		GameObject g = Obj(name, parent, x, y);
		g.AddComponent<SpriteRenderer>().sprite = Host.Sprite(name);
		return g;
	}

	static GameObject Obj(string name, GameObject parent, float x, float y)
	{
		GameObject g = new GameObject(name);
		// Without a parent the object is a root, so its local position is its world position.
		if(parent != null)
		{
			g.transform.parent = parent.transform;
		}
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	static AnimationCurve Curve(params float[] timeValue)
	{
		// Values pair as time then value; integer halving drops an odd trailing value. Curve(0, 1,
		// 1, 0) gives keys (0, 1) and (1, 0).
		Keyframe[] keys = new Keyframe[timeValue.Length / 2];
		for(int i = 0; i < keys.Length; i++)
		{
			keys[i] = new Keyframe(timeValue[2 * i], timeValue[2 * i + 1]);
		}
		return new AnimationCurve(keys);
	}

	// Sets serialized fields by name, private ones too, as the inspector would.
	static T Set<T>(T o, params object[] fieldValues) where T : Object
	{
		// Pairs run name then value; each name must be a string, and an odd count fails at the
		// last index.
		for(int i = 0; i < fieldValues.Length; i += 2)
		{
			Host.Set(o, (string)fieldValues[i], fieldValues[i + 1]);
		}
		return o;
	}
}
