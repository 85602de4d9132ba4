// The null scene that level files are opened into and saved from: /Level, /Start, /Island, /Sun,
// /PrefabFactory with the level object prefabs, the platform, the crate and the LevelManager.
using UnityEngine;

public static class LevelScenes
{
	public static void NullScene()
	{
		Scenes.Make<LevelManager>("LevelManager", null);
		Scenes.Make<LevelInfo>("Level", null);
		Scenes.Make("Start", null);

		GameObject island = Scenes.Make("Island", null);
		island.AddComponent<BoxCollider>().size = new Vector3(30, 4, 10);

		GameObject sun = Scenes.Make("Sun", null);
		sun.AddComponent<Light>();

		Prefabs(Scenes.Make<PrefabFactory>("PrefabFactory", null));
		Platform();
		Crate();
	}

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
		factory.block = Host.Prefab(Prefab("Block", LevelFormat.LEVEL, Vector3.one));
		factory.wedge = Host.Prefab(Prefab("Wedge", LevelFormat.LEVEL, Vector3.one));
		factory.halfWedge = Host.Prefab(Prefab("HalfWedge", LevelFormat.LEVEL, Vector3.one));
		factory.quarterWedge = Host.Prefab(Prefab("QuarterWedge", LevelFormat.LEVEL, Vector3.one));
		factory.blockSmall = Host.Prefab(Prefab("Block_Small", LevelFormat.LEVEL, Vector3.one));
	}

	static void Platform()
	{
		GameObject go = Scenes.Drawn<BoxCollider>("Platform", null).gameObject;
		go.GetComponent<BoxCollider>().size = new Vector3(16, 1, 6);
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.drag = 0.5f;
		rb.angularDrag = 3;

		Thruster flicker = go.AddComponent<Thruster>();
		flicker.textures = new Texture[] { new Texture2D(64, 64), new Texture2D(64, 64) };
		flicker.changeInterval = 0.05f;

		Platform platform = go.AddComponent<Platform>();
		platform.thrustForce = 6;
		platform.thrustOffset = 6;
		platform.thrusterMaterial1 = new Material();
		platform.thrusterMaterial2 = new Material();
		platform.leftBackDecal = Scenes.Drawn<MeshFilter>("LeftBackDecal", go.transform).gameObject;
		platform.leftFrontDecal = Scenes.Drawn<MeshFilter>("LeftFrontDecal", go.transform).gameObject;
		platform.rightBackDecal = Scenes.Drawn<MeshFilter>("RightBackDecal", go.transform).gameObject;
		platform.rightFrontDecal = Scenes.Drawn<MeshFilter>("RightFrontDecal", go.transform).gameObject;
		platform.leftRocketDecalRenderer = Flare("LeftRocketFlare", go.transform, -7.5f);
		platform.rightRocketDecalRenderer = Flare("RightRocketFlare", go.transform, 7.5f);
		platform.platformHits = new AudioClip[] { Scenes.Clip("Hit1", 0.5f), Scenes.Clip("Hit2", 0.5f) };
		platform.hitsAudioSource = Sound(go, "Hits", platform.platformHits[0]);
		platform.leftAudioSource = Sound(go, "LeftThrust", Scenes.Clip("ThrustLeft", 1));
		platform.rightAudioSource = Sound(go, "RightThrust", Scenes.Clip("ThrustRight", 1));

		Wall(platform, "ThrusterLeft", -7.5f);
		Wall(platform, "ThrusterRight", 7.5f);

		platform.crateSensor = Scenes.Make<CrateSensor>("CrateSensor", go.transform);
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
		crate.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
		crate.AddComponent<Rigidbody>().mass = 0.5f;
		crate.transform.position = new Vector3(0, 5.2333f, 0);
	}
}
