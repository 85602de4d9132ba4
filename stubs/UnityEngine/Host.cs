// Not Unity API: the one class through which the host program (player/) and the tests drive
// the stand-in engine: scene builders, frames, keys, touches, pointer presses and clicks, the
// PlayerPrefs file, and the device answers a test may change.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public static bool quit { get { return Engine.quit; } }

		public static void RegisterScene(string name, Action builder)
		{
			Engine.RegisterScene(name, builder);
		}

		// Runs a builder as a scene load does: Awake and OnEnable come once it has set every field.
		public static void Build(Action builder)
		{
			Engine.Build(builder);
		}

		public static void LoadScene(string name)
		{
			Engine.LoadNow(name);
		}

		// A prefab: kept out of the scene; Instantiate makes live copies of it.
		public static GameObject Prefab(GameObject go)
		{
			Engine.MakeAsset(go);
			return go;
		}

		public static void NamePrefsFile(string file)
		{
			PlayerPrefs.Open(file);
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !Engine.quit; i++)
				Engine.Frame();
		}

		public static void RunSeconds(float seconds)
		{
			RunFrames((int)Math.Round(seconds / Engine.FrameTime));
		}

		public static void PressKey(KeyCode key)
		{
			Input.Press(key, false);
			RunFrames(1);
		}

		// The keys held down together while the seconds run.
		public static void HoldKeys(float seconds, params KeyCode[] keys)
		{
			foreach (KeyCode key in keys)
				Input.Press(key, true);
			RunSeconds(seconds);
			foreach (KeyCode key in keys)
				Input.Release(key);
		}

		// Fingers held on the screen until the next call (none lifts them).
		public static void SetTouches(params Touch[] touches)
		{
			Input._touches = new List<Touch>(touches);
		}

		// One pointer press at the centre of the screen: UIManager's listeners and one touch.
		public static void Tap()
		{
			Touch t = new Touch();
			t.position = new Vector2(Screen.width / 2, Screen.height / 2);
			t.phase = TouchPhase.Began;
			Input._touchesOnce = new List<Touch>(new Touch[] { t });
			if (UIManager.instance != null)
				UIManager.instance.DeliverPress();
			RunFrames(1);
		}

		// The pointer passes over the control on the object named name and presses it.
		public static bool Click(string name)
		{
			GameObject go = GameObject.Find(name);
			bool reached = false;
			if (go != null)
			{
				go.SendMessage("OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
				AutoSpriteControlBase control = go.GetComponent<AutoSpriteControlBase>();
				if (control != null && control.Reachable())
				{
					control.Press();
					reached = true;
				}
			}
			if (!reached)
				Debug.Log("Click on " + name + " reached no control");
			RunFrames(1);
			return reached;
		}

		// What the screen shows: the scene, every active text, every control a click reaches.
		public static List<string> Show()
		{
			List<string> lines = new List<string>();
			lines.Add("scene: " + Application.loadedLevelName);
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.active)
					continue;
				SpriteText text = go.GetComponent<SpriteText>();
				if (text != null && text.enabled && text.Text != string.Empty)
					lines.Add(go.name + ": " + text.Text);
				AutoSpriteControlBase control = go.GetComponent<AutoSpriteControlBase>();
				if (control != null && control.Reachable())
					lines.Add("[" + go.name + "]");
			}
			return lines;
		}

		public static bool networkOnline
		{
			get { return Activity.online; }
			set { Activity.online = value; }
		}

		public static bool adsFill
		{
			get { return Activity.adFill; }
			set { Activity.adFill = value; }
		}
	}
}
