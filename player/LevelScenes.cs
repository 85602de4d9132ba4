// The null scene that level files are opened into and saved from: /Level, /Start, /Island, /Sun,
// /PrefabFactory with the level object prefabs, the platform, the crate and the LevelManager.
// The LevelEditor adds a level laid out under /Level (one of the shipped level files' layouts)
// and LevelEditorGUI.
using UnityEngine;

public static class LevelScenes
{
	// The layout the LevelEditor lays out (player option --layout N): 1 to 3 are the levels that
	// src/Resources/Levels/LevelN.bytes were saved from; 3, with every kind of level object, is
	// the default.
	public static int layout = 3;

	/// <summary>
	/// NullScene sets these two fields, and Place and Info read them. EditorObjects therefore needs
	/// NullScene to have run first, or it would use a null factory and level.
	/// </summary>
	static PrefabFactory _factory;
	static LevelInfo _level;

	public static void NullScene()
	{
		// Every object NullScene makes is a root object. /Level, /Start, /Island, /Platform and
		// /Crate are found later by these paths.
		Scenes.Make<LevelManager>("LevelManager", null);
		_level = Scenes.Make<LevelInfo>("Level", null);
		Scenes.Make("Start", null);

		GameObject island = Scenes.Make("Island", null);
		// The island is only a 30 by 4 by 10 box collider with no mesh. EditorObjects moves it per
		// layout.
		island.AddComponent<BoxCollider>().size = new Vector3(30, 4, 10);

		GameObject sun = Scenes.Make("Sun", null);
		sun.AddComponent<Light>();

		_factory = Scenes.Make<PrefabFactory>("PrefabFactory", null);
		Prefabs(_factory);
		Platform();
		Crate();
	}

	/// <summary>
	/// Builds a drawn root object with a BoxCollider of the given size and a LevelFormat tag. The
	/// caller turns it into a prefab with Host.Prefab.
	/// </summary>
	static GameObject Prefab(string name, string tag, Vector3 size)
	{
		GameObject go = Scenes.Drawn<BoxCollider>(name, null).gameObject;
		go.GetComponent<BoxCollider>().size = size;
		go.tag = tag;
		return go;
	}

	static void Prefabs(PrefabFactory factory)
	{
		factory.blockMaterial = new Material();
		factory.decalMaterial = new Material();
		// The five block shapes share a unit box and the LEVEL tag; only their names differ.
		factory.block = Host.Prefab(Prefab("Block", LevelFormat.LEVEL, Vector3.one));
		factory.wedge = Host.Prefab(Prefab("Wedge", LevelFormat.LEVEL, Vector3.one));
		factory.halfWedge = Host.Prefab(Prefab("HalfWedge", LevelFormat.LEVEL, Vector3.one));
		factory.quarterWedge = Host.Prefab(Prefab("QuarterWedge", LevelFormat.LEVEL, Vector3.one));
		factory.blockSmall = Host.Prefab(Prefab("Block_Small", LevelFormat.LEVEL, Vector3.one));
		factory.trigger = Host.Prefab(TriggerPrefab());
		factory.jet = Host.Prefab(JetPrefab());
		factory.explosive = Host.Prefab(ExplosivePrefab());
		// DecalPrefab already calls Host.Prefab, so the decals are not wrapped here. The ids run 1
		// to 8 and 10 to 15; no decal gets 9.
		factory.decalMonkey = DecalPrefab("DecalMonkey", 1);
		factory.decalArrow = DecalPrefab("DecalArrow", 2);
		factory.decalEyeGear = DecalPrefab("DecalEyeGear", 3);
		factory.decalCubes = DecalPrefab("DecalCubes", 4);
		factory.decalSnake = DecalPrefab("DecalSnake", 5);
		factory.decalBoneHead = DecalPrefab("DecalBoneHead", 6);
		factory.decalSun = DecalPrefab("DecalSun", 7);
		factory.decalShapes = DecalPrefab("DecalShapes", 8);
		factory.decalBlueFlowersTall = DecalPrefab("DecalBlueFlowersTall", 10);
		factory.decalCenterVineFlowers = DecalPrefab("DecalCenterVineFlowers", 11);
		factory.decalCenterVine = DecalPrefab("DecalCenterVine", 12);
		factory.decalPinkFlowersTall = DecalPrefab("DecalPinkFlowersTall", 13);
		factory.decalVenusFlytrap = DecalPrefab("DecalVenusFlytrap", 14);
		factory.decalSmallVine = DecalPrefab("DecalSmallVine", 15);
	}

	static GameObject TriggerPrefab()
	{
		BoxTrigger trigger = Scenes.Make<BoxTrigger>("Trigger", null);
		trigger.tag = LevelFormat.TRIGGER;
		trigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		// The particle frame is its own root object, made into a separate prefab and stored on the
		// trigger.
		GameObject frame = Scenes.Make("TriggerParticles", null);
		frame.AddComponent<ParticleEmitter>();
		frame.AddComponent<ParticleAnimator>();
		trigger.particleFrame = Host.Prefab(frame);
		return trigger.gameObject;
	}

	// A vent: the solid base, its steam (SteamBlock with the trigger box that LevelFormat reads as
	// the jet's second BoxCollider) and the steam's particles.
	static GameObject JetPrefab()
	{
		// The solid base is 4 by 1 by 6, so its top is 0.5 above its centre.
		GameObject jet = Prefab("Jet", LevelFormat.JET, new Vector3(4, 1, 6));
		SteamBlock steam = Scenes.Make<SteamBlock>("Steam", jet.transform);
		BoxCollider box = steam.gameObject.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// With a centre 5.5 up and a height of 10, the steam box spans 0.5 to 10.5 above the
		// base's centre, starting right at the base's top.
		box.center = new Vector3(0, 5.5f, 0);
		box.size = new Vector3(4, 10, 6);
		Scenes.Make<ParticleEmitter>("Particle System", steam.transform);
		return jet;
	}

	static GameObject ExplosivePrefab()
	{
		// The explosive uses the LEVEL tag like the blocks, and its force (1000) and radius (15)
		// are set here.
		GameObject go = Prefab("Explosive", LevelFormat.LEVEL, Vector3.one);
		Explosive explosive = go.AddComponent<Explosive>();
		explosive.explosionForce = 1000;
		explosive.explosionRadius = 15;
		GameObject smoke = Scenes.Make("Smoke", go.transform);
		smoke.AddComponent<ParticleEmitter>();
		smoke.AddComponent<SmokeScript>();
		return go;
	}

	// Decals are Placeable (PrefabFactory.SetDecal tags one put on a block Decal).
	static GameObject DecalPrefab(string name, int id)
	{
		// Drawn gives the decal a mesh and a material, and the id and PLACEABLE tag are set before
		// the object becomes a prefab.
		Decal decal = Scenes.Drawn<Decal>(name, null);
		decal.id = id;
		decal.tag = LevelFormat.PLACEABLE;
		return Host.Prefab(decal.gameObject);
	}

	static void Platform()
	{
		// The platform body is 16 by 1 by 6, so its ends lie at x = -8 and 8. It is a physics body
		// with drag 0.5 and angular drag 3.
		GameObject go = Scenes.Drawn<BoxCollider>("Platform", null).gameObject;
		go.GetComponent<BoxCollider>().size = new Vector3(16, 1, 6);
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.drag = 0.5f;
		rb.angularDrag = 3;

		Thruster flicker = go.AddComponent<Thruster>();
		// Two blank 64 by 64 textures with a 0.05-second change interval.
		flicker.textures = new Texture[] { new Texture2D(64, 64), new Texture2D(64, 64) };
		flicker.changeInterval = 0.05f;

		Platform platform = go.AddComponent<Platform>();
		platform.thrustForce = 10;
		platform.thrustOffset = 6;
		platform.thrusterMaterial1 = new Material();
		platform.thrusterMaterial2 = new Material();
		platform.leftBackDecal = Scenes.Drawn<MeshFilter>("LeftBackDecal", go.transform).gameObject;
		platform.leftFrontDecal = Scenes.Drawn<MeshFilter>("LeftFrontDecal", go.transform).gameObject;
		platform.rightBackDecal = Scenes.Drawn<MeshFilter>("RightBackDecal", go.transform).gameObject;
		platform.rightFrontDecal = Scenes.Drawn<MeshFilter>("RightFrontDecal", go.transform).gameObject;
		// The flares sit one unit below the centre at x = -7.5 and 7.5, the same x as the thruster
		// walls.
		platform.leftRocketDecalRenderer = Flare("LeftRocketFlare", go.transform, -7.5f);
		platform.rightRocketDecalRenderer = Flare("RightRocketFlare", go.transform, 7.5f);
		platform.platformHits = new AudioClip[] { Scenes.Clip("Hit1", 0.5f), Scenes.Clip("Hit2", 0.5f) };
		// The hits source starts with the first of the two half-second hit clips.
		platform.hitsAudioSource = Sound(go, "Hits", platform.platformHits[0]);
		platform.leftAudioSource = Sound(go, "LeftThrust", Scenes.Clip("ThrustLeft", 1));
		platform.rightAudioSource = Sound(go, "RightThrust", Scenes.Clip("ThrustRight", 1));

		// Each wall is 1 wide at x = ±7.5, covering 7 to 8 on each side, inside the body's ends.
		// It is 4 high from y = 0 to 4.
		Wall(platform, "ThrusterLeft", -7.5f);
		Wall(platform, "ThrusterRight", 7.5f);

		platform.crateSensor = Scenes.Make<CrateSensor>("CrateSensor", go.transform);
		// At y = 2.5 with a size of 14 by 4 by 6, the sensor spans x = -7 to 7 and y = 0.5 to 4.5.
		// That is exactly the space between the walls' inner faces.
		platform.crateSensor.transform.localPosition = new Vector3(0, 2.5f, 0);
		BoxCollider sensor = platform.crateSensor.gameObject.AddComponent<BoxCollider>();
		sensor.isTrigger = true;
		sensor.size = new Vector3(14, 4, 6);
	}

	static MeshRenderer Flare(string name, Transform parent, float x)
	{
		MeshRenderer r = Scenes.Drawn<RocketFlare>(name, parent).GetComponent<MeshRenderer>();
		r.transform.localPosition = new Vector3(x, -1, 0);
		return r;
	}

	static AudioSource Sound(GameObject go, string name, AudioClip clip)
	{
		AudioSource source = Scenes.Make<AudioSource>(name, go.transform);
		source.clip = clip;
		return source;
	}

	// The thruster housings at both ends, which also keep the crate on the platform.
	static void Wall(Platform platform, string name, float x)
	{
		PlatformThruster thruster = Scenes.Make<PlatformThruster>(name, platform.transform);
		thruster.platform = platform;
		thruster.transform.localPosition = new Vector3(x, 2, 0);
		thruster.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 4, 6);
	}

	static void Crate()
	{
		GameObject crate = Scenes.Drawn<BoxCollider>("Crate", null).gameObject;
		// The crate is a 4-unit cube with its own body of mass 0.5, placed above the platform.
		crate.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
		crate.AddComponent<Rigidbody>().mass = 0.5f;
		crate.transform.position = new Vector3(0, 5.2333f, 0);
	}

	// The LevelEditor's level under /Level, then LevelEditorGUI (made last, so its Start, which puts
	// the platform and the crate at /Start and resets the level objects, runs after theirs).
	public static void EditorObjects()
	{
		// For layout 3, the island at x = 70 spans 55 to 85, and the right wall at 87 spans 85 to
		// 89, so it meets the island's far end. For other layouts, the island at 45 spans 30 to 60
		// and the wall at 62 spans 60 to 64.
		GameObject.Find("/Island").transform.position = new Vector3(layout == 3 ? 70 : 45, -2.5f, 0);
		// The start block at x = 0 spans -10 to 10 with its top at -0.5. The left wall spans -14
		// to -10, and both walls reach from y = -4.5 to 35.5.
		Block(new Vector3(0, -2.5f, 0), new Vector3(20, 4, 8));
		Block(new Vector3(-12, 15.5f, 0), new Vector3(4, 40, 8));
		Block(new Vector3(layout == 3 ? 87 : 62, 15.5f, 0), new Vector3(4, 40, 8));
		// Layout 1 is just the start block, walls and island with its times. Any value other than
		// 1 or 2 builds layout 3.
		if (layout == 1)
			Info("Level1", 20, 40);
		else if (layout == 2)
			Level2();
		else
			Level3();

		LevelEditorGUI gui = Scenes.Make<LevelEditorGUI>("LevelEditorGUI", null);
		// All three are found by path among the objects NullScene made.
		gui.start = GameObject.Find("/Start");
		gui.platform = GameObject.Find("/Platform");
		gui.crate = GameObject.Find("/Crate");
	}

	/// <summary>
	/// Writes the name and times to the LevelInfo on /Level. Gold is the lower time in each layout
	/// here: 20/40, 25/50 and 30/60.
	/// </summary>
	static void Info(string name, float gold, float silver)
	{
		_level.levelName = name;
		_level.goldTime = gold;
		_level.silverTime = silver;
	}

	static GameObject Place(GameObject prefab, Vector3 position, Vector3 scale)
	{
		// The instance comes from the factory and is parented under /Level, so the position is
		// local to /Level. For the block prefab's unit box, the scale is the block's full size.
		GameObject go = _factory.CreatePrefab(prefab);
		go.transform.parent = _level.transform;
		go.transform.localPosition = position;
		go.transform.localScale = scale;
		return go;
	}

	static GameObject Block(Vector3 position, Vector3 scale)
	{
		return Place(_factory.block, position, scale);
	}

	static SteamBlock Jet(Vector3 position, float strength, float onTime, float offTime)
	{
		// The SteamBlock is on the jet's child, hence GetComponentInChildren. The jet keeps unit
		// scale, so its steam box stays 4 by 10 by 6.
		SteamBlock steam = Place(_factory.jet, position, Vector3.one).GetComponentInChildren<SteamBlock>();
		steam.strength = strength;
		steam.onTime = onTime;
		steam.offTime = offTime;
		return steam;
	}

	// A vent on its timers between the start and the island.
	static void Level2()
	{
		Info("Level2", 25, 50);
		// The block spans y = -9 to -3. The jet at -2.5 has its 1-high base spanning -3 to -2, so
		// it sits on the block.
		Block(new Vector3(22, -6, 0), new Vector3(6, 6, 8));
		// Strength 20, with an on time and an off time of 2 each.
		Jet(new Vector3(22, -2.5f, 0), 20, 2, 2);
		_factory.SetDecal(Block(new Vector3(35, 6, 0), new Vector3(2, 2, 8)), _factory.CreatePrefab(_factory.decalArrow));
	}

	// Over the gap a trigger switches on a vent and a block that moves down and back; an explosive
	// stands on the island's edge; decals on the start block and in the air.
	static void Level3()
	{
		Info("Level3", 30, 60);
		_factory.SetDecal(GameObject.Find("/Level/Block"), _factory.CreatePrefab(_factory.decalArrow));
		Place(_factory.decalSun, new Vector3(30, 16, 2), new Vector3(4, 4, 1));

		// Sized 8 by 14 by 8 at (22, 5), the trigger covers x = 18 to 26 and y = -2 to 12.
		BoxTrigger trigger = Place(_factory.trigger, new Vector3(22, 5, 0), Vector3.one).GetComponent<BoxTrigger>();
		trigger.GetComponent<BoxCollider>().size = new Vector3(8, 14, 8);
		trigger.visibleParticles = true;

		Block(new Vector3(30, -6, 0), new Vector3(6, 6, 8));
		// This jet sits on the block at x = 30 the same way as in Level2, with an on time of 3 and
		// an off time of 1.
		SteamBlock steam = Jet(new Vector3(30, -2.5f, 0), 20, 3, 1);
		steam.trigger = trigger;
		steam.defaultAction = false;
		steam.enterAction = true;

		GameObject go = Block(new Vector3(45, 14, 0), new Vector3(4, 4, 8));
		Rigidbody body = go.AddComponent<Rigidbody>();
		// The body is kinematic and ignores gravity, so physics does not move it.
		body.isKinematic = true;
		body.useGravity = false;
		MovableBlock movable = go.AddComponent<MovableBlock>();
		movable.trigger = trigger;
		movable.defaultAction = false;
		movable.enterAction = true;
		movable.exitAction = true;
		movable.animLoop = true;
		movable.delay = 0.5f;
		// Two keyframes, at pos y = 0 and y = -8, each with an animTime of 3.
		movable.keyframes = new BlockKeyframe[] { Key(0, 3), Key(-8, 3) };

		// Scaled to 2, the explosive spans y = -0.5 to 1.5, resting on the island's top at -0.5.
		// It spans x = 57 to 59, just inside the island's left end at 55.
		Place(_factory.explosive, new Vector3(58, 0.5f, 0), new Vector3(2, 2, 2));
	}

	static BlockKeyframe Key(float y, float time)
	{
		BlockKeyframe key = new BlockKeyframe();
		// Only y is set, so x and z stay 0.
		key.pos = new Vector3(0, y, 0);
		key.animTime = time;
		return key;
	}
}
