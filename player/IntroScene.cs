// The Intro scene: the two logos that fade one after the other before the social prompt.
using UnityEngine;

public static class IntroScene
{
	public static void Build()
	{
		Scenes.UiManager();
		Scenes.GuiCamera();

		Intro intro = Scenes.Make<Intro>("Intro", null);
		intro.talbeVelSprite = Scenes.Sprite<SimpleSprite>("First Logo", intro.transform, 512, 256);
		intro._jalvanoLogo = Scenes.Sprite<UVSprite>("Second Logo", intro.transform, 512, 256);
	}
}
