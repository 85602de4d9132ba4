/*
 * Drives the level editor scene, the null scene and the level file format in the player running in
 * this process. Put moves a named body and stops it, and Find fetches the first component of a
 * type. Describe writes one line for each object under /Level, so two scenes can be compared as
 * lists. Level(v) writes a file in the field layout that version v used, and Place writes the
 * header each block starts with. The tests cover the R reset, saving and reopening, skipping a
 * block of unknown shape, files from older versions, encoding, and how triggers, vents, movable
 * blocks and explosives behave over time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class LevelTests
{
	// The null scene that the Game scene opens its level file into.
	static void NullScene()
	{
		InProcess.Start();
		// The scene is registered again before each load, so every test that opens a file starts
		// from a null scene that these two calls build fresh.
		Host.RegisterScene("NullScene", delegate { Scenes.UiManager(); LevelScenes.NullScene(); });
		Host.LoadScene("NullScene");
	}

	static void Editor()
	{
		InProcess.Start();
		Host.LoadScene("LevelEditor");
		// One frame runs after the load, so the editor's objects have gone through a frame before
		// the test reads or moves them.
		Host.RunFrames(1);
	}

	static T Find<T>() where T : Component
	{
		// FindObjectOfType gives null when no such object exists, and the cast keeps it null. The
		// version-1 case relies on this to check that no trigger was made.
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	static GameObject Put(string name, float x, float y)
	{
		// GameObject.Find gives null for a path it cannot find, so a wrong name fails on the next
		// line.
		GameObject go = GameObject.Find(name);
		go.transform.position = new Vector3(x, y, 0);
		go.transform.rotation = Quaternion.identity;
		// Velocity and spin are cleared as well, so the body starts from rest at the new spot
		// instead of keeping the momentum it had.
		go.rigidbody.velocity = Vector3.zero;
		go.rigidbody.angularVelocity = Vector3.zero;
		return go;
	}

	[Fact]
	public void KeyRPutsPlatformAndCrateBackAndResetsTriggerablesAndExplosives()
	{
		Editor();
		Vector3 start = GameObject.Find("/Start").transform.position;
		MovableBlock movable = Find<MovableBlock>();
		Explosive explosive = Find<Explosive>();
		Vector3 blockStart = movable.transform.position;

		Host.HoldKeys(0.5f, KeyCode.LeftArrow);
		Put("/Platform", 22, 6);
		// After two seconds with the platform at (22, 6), the movable block must have left its
		// start. This makes sure the reset below has moved state to undo.
		Host.RunSeconds(2);
		Assert.NotEqual(blockStart, movable.transform.position);
		GameObject platform = Put("/Platform", 58, 1.6f);
		Host.RunFrames(3);
		// Three frames after the platform is set at (58, 1.6), the explosive has gone off and its
		// collider is disabled.
		Assert.False(explosive.collider.enabled);

		// One R press puts the platform at the start, puts the crate 5.2333 above it and turns the
		// explosive back on at once. The movable block needs a second of running to get back to
		// its start.
		Host.PressKey(KeyCode.R);
		Assert.Equal(start, platform.transform.position);
		Assert.Equal(start + new Vector3(0, 5.2333f, 0), GameObject.Find("/Crate").transform.position);
		Assert.True(explosive.collider.enabled && explosive.renderer.enabled);
		Host.RunSeconds(1);
		Assert.Equal(blockStart, movable.transform.position);
	}

	// Every object under /Level with its tag, place, size and level data, after Start and Island.
	static List<string> Describe()
	{
		List<string> all = new List<string>();
		// The first line holds the Start and Island positions, so a scene that places either one
		// elsewhere fails the comparison.
		all.Add(GameObject.Find("/Start").transform.position + " " + GameObject.Find("/Island").transform.position);
		Describe(GameObject.Find("/Level").transform, "", all);
		return all;
	}

	static void Describe(Transform parent, string path, List<string> all)
	{
		// The walk is depth-first and each parent comes before its children, with paths joined by
		// "/". Because the lines follow child order, comparing two lists also checks the order of
		// the objects.
		foreach (Transform t in parent)
		{
			string line = path + t.name + " " + t.tag + " " + t.localPosition + t.localScale;
			BoxCollider box = t.GetComponent<BoxCollider>();
			if (box != null)
				line += " box " + box.size + box.center + box.isTrigger;
			SteamBlock s = t.GetComponent<SteamBlock>();
			if (s != null)
				line += string.Join(" ", " steam", s.trigger.name, s.defaultAction, s.enterAction, s.exitAction, s.strength, s.onTime, s.offTime, s.delay);
			MovableBlock m = t.GetComponent<MovableBlock>();
			if (m != null)
				line += string.Join(" ", " moves", m.trigger.name, m.defaultAction, m.enterAction, m.exitAction, m.animLoop, m.delay, m.keyframes.Length, m.keyframes[1].pos, m.keyframes[1].animTime, t.rigidbody.isKinematic);
			Explosive e = t.GetComponent<Explosive>();
			if (e != null)
				line += " explosive " + e.explosionForce + " " + e.explosionRadius;
			Decal d = t.GetComponent<Decal>();
			if (d != null)
				line += " decal " + d.id;
			all.Add(line);
			Describe(t, path + t.name + "/", all);
		}
	}

	[Fact]
	public void ASavedEditorLevelOpensIntoANullSceneWithTheSameObjectsAndLinks()
	{
		// A fresh GUID gives each run its own temporary file.
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bytes");
		// A separate player process saves the editor level. The byte count it prints must match
		// the size of the file on disk.
		PlayerRun run = PlayerRun.Run("load LevelEditor\nsave " + file + "\nquit\n");
		Assert.Contains("Saved " + new FileInfo(file).Length + " bytes", run.output);
		Editor();
		List<string> editor = Describe();

		NullScene();
		LevelFormat fmt = new LevelFormat();
		fmt.InitRead(File.ReadAllBytes(file));
		// The file is deleted before the open, so the level is built only from the bytes already
		// read into fmt.
		File.Delete(file);
		LevelFormat.OpenLevel(fmt);
		Host.RunFrames(1);
		Assert.Equal(editor, Describe());
		// The fifteen lines are the Start and Island line plus fourteen objects under /Level.
		Assert.Equal(15, editor.Count);
		BoxTrigger trigger = Find<BoxTrigger>();
		// After the open, both the vent and the movable block point to the same trigger object, so
		// the links come back as references to that one object.
		Assert.Same(trigger, Find<SteamBlock>().trigger);
		Assert.Same(trigger, Find<MovableBlock>().trigger);
	}

	[Fact]
	public void ALevelBlockOfNoKnownShapeIsLeftOutAndTheRestOfTheFileOpens()
	{
		Editor();
		List<string> editor = Describe();
		// The reference list is taken before the Rock is added. If the reopened scene still
		// matches it, the Rock was left out and everything written after it was still read.
		Scenes.Drawn<BoxCollider>("Rock", GameObject.Find("/Level/Block").transform).gameObject.tag = LevelFormat.LEVEL;
		LevelFormat fmt = new LevelFormat();
		fmt.InitWrite();
		LevelFormat.SaveLevel(fmt);
		byte[] bytes = new byte[fmt.GetLength()];
		// Only the first GetLength bytes of the buffer form the file, so the copy stops there.
		Array.Copy(fmt.GetBytes(), bytes, bytes.Length);

		NullScene();
		LevelFormat read = new LevelFormat();
		read.InitRead(bytes);
		LevelFormat.OpenLevel(read);
		Host.RunFrames(1);
		Assert.Equal(editor, Describe());
	}

	/// <summary>
	/// Each block starts with its type number, its position, an identity rotation and a unit scale.
	/// </summary>
	static void Place(LevelFormat f, int type, Vector3 position)
	{
		f.WriteInt(type);
		f.WriteVector3(position);
		f.WriteQuaternion(Quaternion.identity);
		f.WriteVector3(Vector3.one);
	}

	// A level file as version v writes it: a trigger, a jet, a decal and a movable block.
	static byte[] Level(int v)
	{
		LevelFormat f = new LevelFormat();
		f.InitWrite();
		f.WriteInt(v);
		f.WriteSingle(20);
		f.WriteSingle(40);
		// The first of the four strings, "Old", is the level name that the open must give back.
		foreach (string s in new string[] { "Old", "", "", "id" })
			f.WriteString(s);
		f.WriteColor(Color.white);
		f.WriteQuaternion(Quaternion.identity);
		f.WriteColor(Color.white);
		f.WriteSingle(1);
		// The type-4 block at (1, 2, 0) is where the opened level's Start must end up.
		Place(f, 4, new Vector3(1, 2, 0));
		Place(f, 2, new Vector3(40, 0, 0));
		f.WriteInt(4);
		Place(f, 6, new Vector3(10, 5, 0));
		f.WriteInt(1);
		// From version 4 the trigger has one more int, and the opened trigger's visibleParticles
		// follows it.
		if (v >= 4)
			f.WriteInt(1);
		f.WriteVector3(new Vector3(4, 4, 4));
		f.WriteVector3(Vector3.zero);
		Place(f, 7, new Vector3(20, 0, 0));
		// The vent's box size (4, 8, 6) must come back unchanged, and its delay is written only
		// from version 6.
		f.WriteVector3(new Vector3(4, 8, 6));
		f.WriteVector3(new Vector3(0, 4, 0));
		foreach (int n in new int[] { 1, 0, 1, 0 })
			f.WriteInt(n);
		foreach (float x in new float[] { 20, 2, 1 })
			f.WriteSingle(x);
		if (v >= 6)
			f.WriteSingle(0.5f);
		Place(f, 9, new Vector3(5, 10, 0));
		// The decal's three rotation floats are written from version 5 and the two further floats
		// from version 7. Older files must open with an rz of 0 and a width of 1.
		if (v >= 5)
		{
			foreach (float x in new float[] { 0, 0, 30 })
				f.WriteSingle(x);
			if (v >= 7)
			{
				f.WriteSingle(2);
				f.WriteSingle(3);
			}
		}
		f.WriteInt(7);
		Place(f, 1, new Vector3(30, 10, 0));
		foreach (int n in new int[] { 1, 0, 1, 1, 0, 1, 1, 1 })
			f.WriteInt(n);
		if (v >= 6)
			f.WriteSingle(0.25f);
		f.WriteInt(2);
		// Two keyframes are written, at heights 0 and 4, so the opened block's keyframes[1].pos is
		// (0, 4, 0).
		for (int k = 0; k < 2; k++)
		{
			f.WriteVector3(new Vector3(0, 4 * k, 0));
			f.WriteSingle(0);
			f.WriteSingle(k);
			for (int e = 0; e < 2; e++)
			{
				f.WriteInt(0);
				f.WriteSingle(0);
				f.WriteSingle(0);
			}
		}
		f.WriteInt(0);
		// Only version 3 and later are encoded. Version 1 and 2 files stay as they were written.
		if (v > 2)
			f.Encode();
		byte[] bytes = new byte[f.GetLength()];
		Array.Copy(f.GetBytes(), bytes, bytes.Length);
		// Encode heads the file with today's version; an older writer put its own there.
		BitConverter.GetBytes(v).CopyTo(bytes, 0);
		return bytes;
	}

	[Fact]
	public void FilesOfVersions2To7OpenWithTheFieldsOfTheirVersionAndVersion1IsRefused()
	{
		for (int v = 1; v <= 7; v++)
		{
			NullScene();
			LevelFormat f = new LevelFormat();
			f.InitRead(Level(v));
			LevelFormat.OpenLevel(f);
			Host.RunFrames(1);
			Vector3 start = GameObject.Find("/Start").transform.position;
			// A version-1 file is refused: Start stays at the origin and no trigger is made.
			if (v == 1)
			{
				Assert.Equal(Vector3.zero, start);
				Assert.Null(Find<BoxTrigger>());
				continue;
			}
			Assert.Equal(new Vector3(1, 2, 0), start);
			Assert.Equal("Old", GameObject.Find("/Level").GetComponent<LevelInfo>().levelName);
			BoxTrigger trigger = Find<BoxTrigger>();
			Assert.Equal(v >= 4, trigger.visibleParticles);
			SteamBlock steam = Find<SteamBlock>();
			Assert.Same(trigger, steam.trigger);
			Assert.Equal(new Vector3(4, 8, 6), steam.GetComponent<BoxCollider>().size);
			Assert.Equal(v >= 6 ? 0.5f : 0, steam.delay);
			Decal decal = Find<Decal>();
			Assert.Equal(7, decal.id);
			Assert.Equal(v >= 5 ? 30 : 0, decal.rz);
			Assert.Equal(v >= 7 ? 2 : 1, decal.width);
			MovableBlock movable = Find<MovableBlock>();
			Assert.Same(trigger, movable.trigger);
			Assert.Equal(v >= 6 ? 0.25f : 0, movable.delay);
			Assert.Equal(new Vector3(0, 4, 0), movable.keyframes[1].pos);
		}
	}

	[Fact]
	public void EncodeAndDecodeGiveBackEveryBlock()
	{
		LevelFormat f = new LevelFormat();
		f.InitWrite();
		// The version int goes first, and 100 ints follow it.
		f.WriteInt(LevelFormat.VERSION);
		for (int i = 0; i < 100; i++)
			f.WriteInt(i * 7919);
		f.Encode();
		byte[] encoded = new byte[f.GetLength()];
		Array.Copy(f.GetBytes(), encoded, encoded.Length);
		// The five bytes after the leading four-byte int must read as the ASCII text "00004".
		Assert.Equal("00004", Encoding.ASCII.GetString(encoded, 4, 5));

		LevelFormat g = new LevelFormat();
		g.InitRead(encoded);
		g.Decode();
		// After decoding, the buffer is the four-byte version followed by four blocks of BLOCKSIZE
		// bytes, which hold the 400 bytes of ints.
		Assert.Equal(4 + 4 * LevelFormat.BLOCKSIZE, g.GetLength());
		Assert.Equal(LevelFormat.VERSION, g.ReadInt());
		for (int i = 0; i < 100; i++)
			Assert.Equal(i * 7919, g.ReadInt());
	}

	class Listener : Triggerable
	{
		/// <summary>
		/// This exposes the protected _currentAction so the test can see whether the trigger is
		/// currently turning the listener on.
		/// </summary>
		public bool on { get { return _currentAction; } }
	}

	[Fact]
	public void ATriggerSaysExitOnlyOnceThePlatformAndTheCrateHaveBothLeft()
	{
		Editor();
		Listener listener = new GameObject("Listener").AddComponent<Listener>();
		listener.trigger = Find<BoxTrigger>();
		listener.defaultAction = false;
		// The listener is off by default and on while something is inside the trigger.
		listener.enterAction = true;
		Host.RunFrames(2);
		Assert.False(listener.on);

		Put("/Platform", 22, 10);
		Host.RunFrames(2);
		Assert.True(listener.on);
		Put("/Crate", 22, 2);
		Host.RunFrames(2);
		Put("/Platform", 0, 0);
		Host.RunFrames(2);
		// The platform has left, but the crate is still inside, so the listener stays on. It turns
		// off only when the crate leaves as well.
		Assert.True(listener.on);
		Put("/Crate", 0, 5);
		Host.RunFrames(2);
		Assert.False(listener.on);
	}

	[Fact]
	public void AVentPushesOnlyWhileOnAndKeepsItsDelayOnAndOffTimes()
	{
		Editor();
		SteamBlock steam = Find<SteamBlock>();
		steam.defaultAction = true;
		steam.delay = 0.5f;
		// Restart follows the field changes so the vent runs from its start with the new default
		// and delay.
		steam.Restart();

		Host.RunSeconds(1);
		GameObject platform = Put("/Platform", 35, 4);
		Host.RunSeconds(0.2f);
		// At one second the vent is past its 0.5 s delay, and 0.2 s later it has thrown the
		// platform upward.
		Assert.True(platform.rigidbody.velocity.y > 1);
		Host.RunSeconds(2.2f);
		Assert.True(steam.isActive);
		Host.RunSeconds(0.2f);
		// The vent is still on at 3.4 s and off by 3.6 s. While it is off, the platform set at the
		// same spot falls, and by 4.6 s the vent is on again.
		Assert.False(steam.isActive);
		Put("/Platform", 35, 4);
		Host.RunSeconds(0.2f);
		Assert.True(platform.rigidbody.velocity.y < -1);
		Host.RunSeconds(0.8f);
		Assert.True(steam.isActive);
	}

	[Fact]
	public void AMovableBlockMovesThroughItsKeysAfterItsDelayWhileOnAndLoopsWhenAsked()
	{
		Editor();
		MovableBlock movable = Find<MovableBlock>();
		Host.RunSeconds(1);
		// Left at its default of off, the block stays at height 14.
		Assert.Equal(14, movable.transform.position.y);

		movable.defaultAction = true;
		movable.Restart();
		float[] ys = { 10, 6, 10, 14 };
		// After the 0.5 s delay, readings at 2.0, 3.5, 5.0 and 6.5 s find heights of 10, 6, 10 and
		// 14, each within 0.3. The block goes down and back and then starts over.
		Host.RunSeconds(0.5f);
		foreach (float y in ys)
		{
			Host.RunSeconds(1.5f);
			Assert.Equal(y, movable.transform.position.y, 0.3f);
		}
		movable.animLoop = false;
		movable.Restart();
		Host.RunSeconds(6);
		// With looping off, six seconds after Restart the block rests at 6, its lowest key.
		Assert.Equal(6, movable.transform.position.y, 0.01f);
	}

	[Fact]
	public void AnExplosiveBlowsUpUnderThePlatformAndIsBackAfterReset()
	{
		Editor();
		Explosive explosive = Find<Explosive>();
		ParticleEmitter smoke = explosive.GetComponentInChildren<ParticleEmitter>();
		Host.RunSeconds(1.5f);
		Assert.Equal(0, smoke.particleCount);

		GameObject platform = Put("/Platform", 58, 1.6f);
		Host.RunFrames(4);
		// Four frames at (58, 1.6) blow the platform upward faster than 5. They also hide the
		// explosive, turn off its collider and start the smoke.
		Assert.True(platform.rigidbody.velocity.y > 5);
		Assert.False(explosive.collider.enabled || explosive.renderer.enabled);
		Assert.True(smoke.particleCount > 0);
		Put("/Platform", 58, 1.6f);
		Host.RunFrames(2);
		// Put on the same spot a second time, the platform falls, so the explosive does not go off
		// twice.
		Assert.True(platform.rigidbody.velocity.y < 0);

		explosive.Reset();
		// Reset brings back the collider and the renderer at once, without running a frame.
		Assert.True(explosive.collider.enabled && explosive.renderer.enabled);
	}
}
