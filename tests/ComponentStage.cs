using System;
using UnityEngine;

// A scene of a test's own objects, loaded as the player loads a scene: whatever an earlier test
// left behind is gone, and Awake and OnEnable come after the builder has set every field.
public static class ComponentStage
{
	public static void Load(Action build)
	{
		InProcess.Start();
		Host.RegisterScene("ComponentStage", build);
		Host.LoadScene("ComponentStage");
	}
}
