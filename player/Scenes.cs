// The scenes the player lays out, and the small pieces they are made of: blank placeholder art
// (materials, textures, clips) and EZ GUI controls wired to their scripts.
using UnityEngine;

public static class Scenes
{
	public static void RegisterAll()
	{
		Host.RegisterScene("Intro", IntroScene.Build);
		Host.RegisterScene("LevelEditor", LevelEditorScene);
		Host.RegisterScene("IntroSocialMedia", MenuScenes.BuildSocialPrompt);
		Host.RegisterScene("MainMenu", MenuScenes.BuildMainMenu);
		Host.RegisterScene("Instructions", MenuScenes.BuildInstructions);
		Host.RegisterScene("Achievements", MenuScenes.BuildAchievements);
		Host.RegisterScene("Leaderboard", MenuScenes.BuildLeaderboard);
		Host.RegisterScene("Game", GameScene.Build);
	}

	static void LevelEditorScene()
	{
		UiManager();
		LevelScenes.NullScene();
		LevelScenes.EditorObjects();
	}

	public static GameObject Make(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	public static T Make<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	// A quad with a blank material, as every sprite and text has.
	public static T Drawn<T>(string name, Transform parent) where T : Component
	{
		GameObject go = Make(name, parent);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().material = new Material();
		return go.AddComponent<T>();
	}

	public static SpriteText Text(string name, Transform parent)
	{
		return Drawn<SpriteText>(name, parent);
	}

	public static T Sprite<T>(string name, Transform parent, float width, float height) where T : SpriteRoot
	{
		T sprite = Drawn<T>(name, parent);
		sprite.width = width;
		sprite.height = height;
		return sprite;
	}

	// A control with its label text as a child, invoking method on script when clicked.
	public static T Control<T>(string name, Transform parent, MonoBehaviour script, string method) where T : AutoSpriteControlBase
	{
		T control = Sprite<T>(name, parent, 200, 80);
		control.spriteText = Text(name + " Text", control.transform);
		control.scriptWithMethodToInvoke = script;
		control.methodToInvoke = method;
		return control;
	}

	public static UIButton Button(string name, Transform parent, MonoBehaviour script, string method)
	{
		return Control<UIButton>(name, parent, script, method);
	}

	public static UIManager UiManager()
	{
		return Make<UIManager>("UI Manager", null);
	}

	public static GUICamera GuiCamera()
	{
		GameObject go = Make("GUI Camera", null);
		go.AddComponent<Camera>();
		return go.AddComponent<GUICamera>();
	}

	public static AudioClip Clip(string name, float length)
	{
		return new AudioClip(name, length);
	}

	public static TextAsset Font(string name)
	{
		return new TextAsset(name, new byte[0]);
	}
}
