// The Game scene: the null scene that LevelManager opens the current level into, the cameras (the
// main one following the platform), the terrain, TikiMan, and GameStateGUI on "Game HUD" with its
// panels. TikiMan is made before Game HUD so that its Start comes first.
using UnityEngine;

public static class GameScene
{
	public static void Build()
	{
		Scenes.UiManager();
		LevelScenes.NullScene();
		// Cameras looks up /Platform, which NullScene has just made. Calling Cameras before
		// NullScene would make this Find return null, and reading its transform would fail.
		Cameras(GameObject.Find("/Platform").transform);
		Terrain();
		TikiMan tiki = Tiki();

		// Game HUD is a root object. Every panel below is made as its child, so they all hang
		// under the GameStateGUI.
		GameStateGUI gui = Scenes.Make<GameStateGUI>("Game HUD", null);
		// The LevelManager from NullScene gets the GUI through this field. The lookup only works
		// because NullScene ran earlier in Build.
		GameObject.Find("/LevelManager").GetComponent<LevelManager>().gameState = gui;
		gui.startWithIntro = true;
		gui.tikiMan = tiki;
		gui.stupidFix = Scenes.Make("StupidFix", gui.transform);
		gui.fader = Scenes.Make<Fader>("Fader", gui.transform);
		// The fader sprite is 1920 by 1200 and starts as Color.clear, which is fully transparent.
		gui.fader.sprite = Scenes.Sprite<SimpleSprite>("Fader Sprite", gui.fader.transform, 1920, 1200);
		gui.fader.sprite.color = Color.clear;
		// Intro, Hud and Countdown build their own objects. Paused, Success and Failure go through
		// Panel<T> for the title, restart and menu controls they share.
		gui.intro = Intro(gui);
		gui.hud = Hud(gui);
		gui.countdown = Countdown(gui);
		gui.paused = Paused(gui);
		gui.success = Success(gui);
		// Failure gets only the shared panel parts and nothing of its own.
		gui.failure = Panel<GameFailure>("Failure", gui);
	}

	/// <summary>
	/// Makes three cameras: the GUI camera, a background camera with a 1024 by 512 texture and a
	/// sprite of the same size, and the main camera, which follows the platform it is given.
	/// </summary>
	static void Cameras(Transform platform)
	{
		Scenes.GuiCamera();

		BackgroundCamera background = Scenes.Make<Camera>("Background Camera", null).gameObject.AddComponent<BackgroundCamera>();
		background.texture = new Texture2D(1024, 512);
		background.sprite = Scenes.Sprite<SimpleSprite>("Background", background.transform, 1024, 512);

		GameObject main = Scenes.Make<Camera>("Main Camera", null).gameObject;
		SmoothFollowCS follow = main.AddComponent<SmoothFollowCS>();
		follow.target = platform;
		CameraPan pan = main.AddComponent<CameraPan>();
		// The pan reads the follow component's distance as it stands right after AddComponent.
		// SmoothFollowCS must therefore be added first.
		pan.defaultDistance = follow.distance;
		// The drag target is a separate root object, not a child of the camera.
		pan.dragTarget = Scenes.Make("Camera Target", null).transform;
	}

	// A patch of landscape far behind the level, kept under the main camera by TerrainManager.
	static void Terrain()
	{
		TerrainManager manager = Scenes.Make<TerrainManager>("TerrainManager", null);
		manager.terrainParent = Scenes.Make("Terrain", null).transform;
		// The camera is found by path, so Cameras must have made the root "Main Camera" before
		// Terrain runs.
		manager.camera = GameObject.Find("/Main Camera").transform;
		manager.patchSize = 100;
		manager.updateTime = 1;

		// A single patch with empty high and low meshes. The whole terrain parent then sits 60
		// below and 300 ahead of the origin.
		Terrain patch = Scenes.Drawn<MeshCollider>("Terrain Patch", manager.terrainParent).gameObject.AddComponent<Terrain>();
		patch.highMesh = new Mesh();
		patch.lowMesh = new Mesh();
		manager.terrainParent.position = new Vector3(0, -60, 300);
	}

	static TikiMan Tiki()
	{
		TikiMan tiki = Scenes.Make<TikiMan>("TikiMan", null);
		Animation anim = Scenes.Make<Animation>("TikiModel", tiki.transform);
		// Each name gets a blank clip one second long, so lookups by these six names find a clip.
		string[] clips = { "Idle", "Stretch", "Excited", "Fail", "SuccessJump", "SuccessDance" };
		foreach (string name in clips)
		{
			AnimationClip clip = new AnimationClip();
			clip.length = 1;
			anim.AddClip(clip, name);
		}
		return tiki;
	}

	static GameIntro Intro(GameStateGUI gui)
	{
		GameIntro intro = Scenes.Make<GameIntro>("Intro", gui.transform);
		intro.indexText = Scenes.Text("Intro Level Index", intro.transform);
		intro.nameText = Scenes.Text("Intro Level Name", intro.transform);
		intro.bestTimeText = Scenes.Text("Intro Best Time", intro.transform);
		// Start calls ActivateHUD on the GameStateGUI, not on the intro object.
		intro.startButton = Scenes.Button("Start Button", intro.transform, gui, "ActivateHUD");
		return intro;
	}

	static GameHUD Hud(GameStateGUI gui)
	{
		GameHUD hud = Scenes.Make<GameHUD>("HUD", gui.transform);
		hud.timeText = Scenes.Text("HUD Time", hud.transform);
		// The pause button is kept in no field; it calls PauseGame on the GameStateGUI.
		Scenes.Button("Pause Button", hud.transform, gui, "PauseGame");
		return hud;
	}

	static GameCountdown Countdown(GameStateGUI gui)
	{
		GameCountdown countdown = Scenes.Make<GameCountdown>("Countdown", gui.transform);
		countdown.gameState = gui;
		countdown.countText = Scenes.Text("Countdown Text", countdown.transform);
		// The countdown starts inactive together with all of its children.
		countdown.gameObject.SetActiveRecursively(false);
		return countdown;
	}

	// A panel with its title, RESTART and MENU.
	static T Panel<T>(string name, GameStateGUI gui) where T : GamePanel
	{
		T panel = Scenes.Make<T>(name, gui.transform);
		panel.gameState = gui;
		panel.titleText = Scenes.Text(name + " Title", panel.transform);
		// Restart and menu call back on the panel itself, whereas the intro and HUD buttons call
		// the GameStateGUI.
		panel.restartButton = Scenes.Button(name + " Restart Button", panel.transform, panel, "OnRestart");
		panel.menuButton = Scenes.Button(name + " Menu Button", panel.transform, panel, "OnMenu");
		return panel;
	}

	static GamePaused Paused(GameStateGUI gui)
	{
		// Paused adds a level text, a time text and a continue button to the shared panel.
		GamePaused paused = Panel<GamePaused>("Paused", gui);
		paused.levelText = Scenes.Text("Paused Level", paused.transform);
		paused.timeText = Scenes.Text("Paused Time", paused.transform);
		paused.continueButton = Scenes.Button("Continue Button", paused.transform, paused, "OnContinue");
		return paused;
	}

	static GameSuccess Success(GameStateGUI gui)
	{
		GameSuccess success = Panel<GameSuccess>("Success", gui);
		success.timeText = Scenes.Text("Success Time", success.transform);
		success.stars = Scenes.Make<StarRating>("Stars", success.transform);
		success.stars.stars = new SimpleSprite[3];
		// Three 128 by 128 stars, named "Star 1" to "Star 3" through i + 1.
		for (int i = 0; i < 3; i++)
			success.stars.stars[i] = Scenes.Sprite<SimpleSprite>("Star " + (i + 1), success.stars.transform, 128, 128);
		success.stars.useVines = true;
		success.stars.vines = Scenes.Sprite<UVSprite>("Vines", success.stars.transform, 400, 64);
		success.highScoreText = Scenes.Text("Success New Best", success.transform);
		success.unlockedText = Scenes.Text("Success Unlocked", success.transform);
		success.nextButton = Scenes.Button("Next Level Button", success.transform, success, "OnNextLevel");
		return success;
	}
}
