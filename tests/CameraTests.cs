/*
 * Checks the camera components on a 4:3 screen and, briefly, on a 480x800 one. It covers the GUI
 * camera's size, depth and culling mask, the background sprite's crop of its texture, CameraPan's
 * touch drag, bounds, pinch and glide, and TerrainManager's patch-by-patch recentring. Objects are
 * built inside ComponentStage.Load or Host.Build, so their fields are set before they wake. Host
 * then advances frames, seconds or touches, and the test reads positions, sizes and UV rectangles
 * back.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
	static BackgroundCamera Background(bool anchorTop)
	{
		// Builds a background camera with AspectRatio, a 1x1 sprite and a square 64x64 texture.
		// anchorTop chooses whether the crop is centred or taken from the top.
		BackgroundCamera background = Scenes.Make<Camera>("Background Camera", null).gameObject.AddComponent<BackgroundCamera>();
		background.gameObject.AddComponent<AspectRatio>();
		background.sprite = Scenes.Sprite<SimpleSprite>("Background", background.transform, 1, 1);
		background.texture = new Texture2D(64, 64);
		background.anchorTop = anchorTop;
		return background;
	}

	static void Crop(BackgroundCamera background, params float[] rect)
	{
		// Compares the sprite's uvRect as x, y, width and height, to three decimals.
		Rect uv = background.sprite.uvRect;
		float[] actual = { uv.x, uv.y, uv.width, uv.height };
		for (int i = 0; i < 4; i++)
			Assert.Equal(rect[i], actual[i], 3);
	}

	[Fact]
	public void GuiAndBackgroundCamerasFitTheScreen()
	{
		GUICamera gui = null;
		BackgroundCamera centred = null;
		BackgroundCamera top = null;
		ComponentStage.Load(delegate
		{
			gui = Scenes.GuiCamera();
			gui.gameObject.AddComponent<AspectRatio>();
			// Layer 8 alone; EnableRendering(true) must bring back exactly this mask after false
			// has cleared it.
			gui.camera.cullingMask = 1 << 8;
			centred = Background(false);
			top = Background(true);
		});
		Host.RunFrames(1);

		// 4:3 is narrower than 16:10: the 1200 high layout grows by 1.2 so that 1920 fits across.
		Assert.Equal(720f, gui.camera.orthographicSize, 3);
		Assert.Equal(1920f, gui.CamWidth, 2);
		gui.HideAll();
		// HideAll moves the camera to z 500, and ShowAll brings it back to -500.
		Assert.Equal(500f, gui.transform.position.z);
		gui.ShowAll();
		Assert.Equal(-500f, gui.transform.position.z);
		gui.EnableRendering(false);
		Assert.Equal(0, gui.camera.cullingMask);
		gui.EnableRendering(true);
		Assert.Equal(1 << 8, gui.camera.cullingMask);

		// The background fills the view and crops the image's height, centred or from the top.
		Assert.Equal(200f, centred.sprite.height);
		// A 4:3 view of a square image shows 0.75 of its height. Centred, that leaves 0.125 below;
		// anchored at the top, the crop starts at 1 - 0.75 = 0.25.
		Crop(centred, 0, 0.125f, 1, 0.75f);
		Crop(top, 0, 0.25f, 1, 0.75f);
		Assert.Same(centred.texture, centred.sprite.renderer.material.mainTexture);

		try
		{
			// Portrait case: the width stays 1920, so the height is 1920 * 800 / 480 = 3200. The
			// square image is now cropped across, 0.6 wide, starting at 0.2.
			Screen.SetResolution(480, 800, false);
			GUICamera narrow = null;
			BackgroundCamera tall = null;
			Host.Build(delegate
			{
				narrow = Scenes.GuiCamera();
				tall = Background(false);
			});
			Assert.Equal(3200f, narrow.CamHeight, 2);
			Assert.Equal(1920f, narrow.CamWidth, 2);
			Crop(tall, 0.2f, 0, 0.6f, 1);
		}
		finally
		{
			// Restored in finally, so later tests get the 4:3 screen back.
			Screen.SetResolution(1024, 768, false);
		}
	}

	/// <summary>
	/// One finger moving by (dx, dy) at (x, y).
	/// </summary>
	static Touch Finger(float x, float y, float dx, float dy)
	{
		Touch t = new Touch();
		t.position = new Vector2(x, y);
		t.deltaPosition = new Vector2(dx, dy);
		t.phase = TouchPhase.Moved;
		return t;
	}

	[Fact]
	public void CameraPanDragsWithinTheLevelPinchesWithinItsRangeAndGlides()
	{
		CameraPan pan = null;
		SmoothFollowCS follow = null;
		Transform focus = null;
		ComponentStage.Load(delegate
		{
			focus = Scenes.Make("Focus", null).transform;
			follow = Scenes.Make<Camera>("Main Camera", null).gameObject.AddComponent<SmoothFollowCS>();
			pan = follow.gameObject.AddComponent<CameraPan>();
			pan.dragTarget = focus;
			pan.defaultDistance = 100;
		});
		Host.RunFrames(1);
		pan.SetEnabled(true);
		pan.SetLevelBounds(new Bounds(Vector3.zero, new Vector3(200, 100, 0)));

		// At distance 100 a 10 pixel drag moves the focus d; ten frames of a touch pass first.
		float d = 10 * ((100f - 25) / (500 - 25) / 2 + 0.25f);
		Host.SetTouches(Finger(512, 384, -10, 10));
		Host.RunFrames(12);
		// A delta of (-10, 10) moves the focus to +x and -y, against the finger.
		Assert.Equal(3 * d, focus.position.x, 3);
		Assert.Equal(-3 * d, focus.position.y, 3);
		Host.SetTouches();
		Host.RunFrames(1);
		// After release one more frame adds 0.9 d, and the glide has carried the focus to 12 d
		// within 3 seconds.
		Assert.Equal(3.9f * d, focus.position.x, 3);
		Host.RunSeconds(3);
		Assert.Equal(12 * d, focus.position.x, 2);

		Host.SetTouches(Finger(512, 384, -10, 10));
		Host.RunSeconds(2);
		// Bounds of 200 by 100 centred at the origin stop the held drag at x 100 and y -50.
		Assert.InRange(focus.position.x, 100 - d, 100);
		Assert.InRange(focus.position.y, -50, -50 + d);

		// Fingers spreading at the centre zoom in to minDistance, closing zoom out to maxDistance.
		Vector3 held = focus.position;
		// Two fingers 200 apart spread outward; in the next step, two fingers 160 apart close in.
		Host.SetTouches(Finger(412, 384, -10, 0), Finger(612, 384, 10, 0));
		Host.RunSeconds(1);
		Assert.Equal(25f, follow.distance);
		Host.SetTouches(Finger(432, 384, 10, 0), Finger(592, 384, -10, 0));
		Host.RunSeconds(1);
		Assert.Equal(500f, follow.distance);
		Host.SetTouches();
		Host.RunSeconds(3);
		// The pinch left the focus where it was, and the camera now sits at z -500, the current
		// distance, over the focus's x.
		Assert.Equal(held, focus.position);
		Assert.Equal(-500f, follow.transform.position.z, 2);
		Assert.Equal(held.x, follow.transform.position.x, 2);
	}

	[Fact]
	public void TerrainRecentresOnTheCameraOnePatchPerTick()
	{
		Transform terrain = null;
		Transform view = null;
		ComponentStage.Load(delegate
		{
			view = Scenes.Make("Main Camera", null).transform;
			view.position = new Vector3(120, 0, 0);
			terrain = Scenes.Make("Terrain", null).transform;
			TerrainManager manager = Scenes.Make<TerrainManager>("TerrainManager", null);
			manager.terrainParent = terrain;
			manager.camera = view;
			manager.patchSize = 100;
			manager.updateTime = 0.5f;
		});
		// With 100 patches the camera at x 120 gives a terrain x of 100. After the camera moves to
		// 460, the terrain steps one patch per 0.5 s tick: 200, then 300, 400 and 500.
		Host.RunSeconds(0.75f);
		Assert.Equal(100f, terrain.position.x);
		view.position = new Vector3(460, 0, 0);
		Host.RunSeconds(0.5f);
		Assert.Equal(200f, terrain.position.x);
		Host.RunSeconds(2);
		Assert.Equal(500f, terrain.position.x);
	}
}
