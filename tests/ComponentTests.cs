/*
 * Checks single game components one stage at a time. It covers mesh, material and mipmap bias
 * chosen by display quality; the thruster's texture cycle, the flare's pulse and TikiMan's clips;
 * the star's explosion and pull and the smoke emitter; GameObjectCache and StarRating; the
 * campaign, score and achievement widgets; and MusicManager's single instance and muting. Objects
 * are made in ComponentStage.Load or Host.Build with their fields already set. Host then advances
 * frames or seconds and the test reads the state back.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ComponentTests
{
	[Fact]
	public void TerrainAndMaterialsFollowDisplayQualityAndTexturesGetTheirBias()
	{
		ComponentStage.Load(delegate { });
		// The current quality is saved so that it can be put back after the loop.
		int saved = UserData.Instance.GetIntOption("DISPLAY_QUALITY");
		Mesh high = new Mesh();
		Mesh low = new Mesh();
		Material[] materials = { new Material(), new Material(), new Material() };
		Texture texture = new Texture2D(8, 8);
		// At quality 1 the low mesh is expected, and the high mesh at 2 and 3. The material comes
		// from index quality - 1, and the bias runs -0.5, -1 and -1.5.
		for (int quality = 1; quality <= 3; quality++)
		{
			// The option is saved before Build, so the new objects find it in place when they
			// wake.
			UserData.Instance.SetIntOption("DISPLAY_QUALITY", quality);
			Terrain terrain = null;
			MaterialSwitcher switcher = null;
			Host.Build(delegate
			{
				terrain = Scenes.Drawn<Terrain>("Terrain", null);
				terrain.gameObject.AddComponent<MeshCollider>();
				terrain.highMesh = high;
				terrain.lowMesh = low;
				switcher = Scenes.Drawn<MaterialSwitcher>("Water", null);
				switcher.meshRenderer = switcher.GetComponent<MeshRenderer>();
				switcher.lowMaterial = materials[0];
				switcher.mediumMaterial = materials[1];
				switcher.highMaterial = materials[2];
				Scenes.Make<TextureBias>("Bias", null).biases = new MipmapBias[] { new MipmapBias { texture = texture, bias = -0.5f * quality } };
			});
			Host.RunFrames(1);
			Mesh mesh = quality == 1 ? low : high;
			Assert.Same(mesh, terrain.GetComponent<MeshFilter>().sharedMesh);
			// The collider must carry the same mesh as the filter.
			Assert.Same(mesh, terrain.GetComponent<MeshCollider>().sharedMesh);
			Assert.Same(materials[quality - 1], switcher.meshRenderer.sharedMaterial);
			Assert.Equal(-0.5f * quality, texture.mipMapBias);
		}
		UserData.Instance.SetIntOption("DISPLAY_QUALITY", saved);
	}

	[Fact]
	public void ThrusterFlareAndTikiManAnimate()
	{
		Thruster thruster = null;
		RocketFlare flare = null;
		TikiMan tiki = null;
		Animation anim = null;
		ComponentStage.Load(delegate
		{
			thruster = Scenes.Make<Thruster>("Thruster", null);
			thruster.textures = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
			// Changing every 0.1 s, the thruster must show all three textures within 30 frames,
			// and both flames share the same one in every frame.
			thruster.changeInterval = 0.1f;
			thruster.meshRenderer1 = Scenes.Drawn<MeshRenderer>("Left Flame", thruster.transform);
			thruster.meshRenderer2 = Scenes.Drawn<MeshRenderer>("Right Flame", thruster.transform);
			// The thruster is turned 30 degrees, yet the flare's up and right must stay on the
			// world axes.
			thruster.transform.rotation = Quaternion.Euler(0, 0, 30);
			flare = Scenes.Drawn<RocketFlare>("Flare", thruster.transform);
			// The tint starts at red 0.5. The pulse must stay within 0.37 to 0.63 and pass beyond
			// 0.49 and 0.51 on each side.
			flare.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
			tiki = Scenes.Make<TikiMan>("TikiMan", null);
			anim = Scenes.Make<Animation>("Model", tiki.transform);
			foreach (string clip in new string[] { "Idle", "Stretch", "Excited", "Fail", "SuccessJump", "SuccessDance" })
			{
				AnimationClip c = new AnimationClip();
				// Every clip is one second long, so at 30/9 speed a one-shot clip takes 0.3 s and
				// hands over at 0.27 s.
				c.length = 1;
				anim.AddClip(c, clip);
			}
		});

		HashSet<Texture> shown = new HashSet<Texture>();
		float least = 1;
		float most = 0;
		for (int i = 0; i < 30; i++)
		{
			Host.RunFrames(1);
			Assert.Same(thruster.meshRenderer1.material.mainTexture, thruster.meshRenderer2.material.mainTexture);
			shown.Add(thruster.meshRenderer1.material.mainTexture);
			least = Mathf.Min(least, flare.renderer.material.GetColor("_TintColor").r);
			most = Mathf.Max(most, flare.renderer.material.GetColor("_TintColor").r);
			Assert.True(flare.transform.up == Vector3.up && flare.transform.right == Vector3.right);
		}
		Assert.Equal(3, shown.Count);
		Assert.InRange(least, 0.37f, 0.49f);
		Assert.InRange(most, 0.51f, 0.63f);

		// One-shot clips run at 30/9 speed and hand over at 90%.
		tiki.ChangeState(TikiMan.TikiState.Stretch);
		Host.RunFrames(10);
		Assert.True(anim.IsPlaying("Stretch"));
		Host.RunSeconds(0.3f);
		Assert.True(anim.IsPlaying("Idle"));
		tiki.ChangeState(TikiMan.TikiState.SuccessJump);
		Host.RunSeconds(0.4f);
		// SuccessJump hands over to SuccessDance, not to Idle.
		Assert.True(anim.IsPlaying("SuccessDance"));
		// ForceState plays the clip at once, with no frame in between.
		tiki.ForceState(TikiMan.TikiState.Fail);
		Assert.True(anim.IsPlaying("Fail"));
	}

	[Fact]
	public void StarFliesFromItsExplosionToItsTargetAndSmokeTrailsAfterReset()
	{
		Star star = null;
		Attraction attraction = null;
		SmokeScript smoke = null;
		ComponentStage.Load(delegate
		{
			BoxCollider target = Scenes.Make<BoxCollider>("Platform", null);
			target.transform.position = new Vector3(0, 20, 0);
			target.size = new Vector3(4, 4, 1);
			GameObject go = Scenes.Make("Star", null);
			go.AddComponent<Rigidbody>();
			go.AddComponent<BoxCollider>().isTrigger = true;
			attraction = go.AddComponent<Attraction>();
			attraction.pullTarget = target.transform;
			attraction.pullForce = 0;
			star = go.AddComponent<Star>();
			star.explosionForce = 500;
			star.attractionTimer = 0.5f;
			star.attractionForce = 50;
			// The star starts inactive; Explode activates it.
			go.active = false;
			smoke = Scenes.Make<ParticleEmitter>("Smoke", null).gameObject.AddComponent<SmokeScript>();
		});

		// Blown up from just below, the star rises short of the target until the pull starts.
		star.Explode(Vector3.zero, Vector3.up);
		// At 0.4 s gravity still acts and the star is between 3 and 6 high, short of the target at
		// 20.
		Host.RunSeconds(0.4f);
		Assert.True(star.gameObject.active && star.rigidbody.useGravity);
		Assert.InRange(star.transform.position.y, 3, 6);
		// By 0.6 s, past the 0.5 s timer, gravity is off and pullForce has been set to
		// attractionForce.
		Host.RunSeconds(0.2f);
		Assert.False(star.rigidbody.useGravity);
		Assert.Equal(50f, attraction.pullForce);
		Host.RunSeconds(1.5f);
		// The star ends inactive again by 2.1 s.
		Assert.False(star.gameObject.active);

		ParticleEmitter emitter = smoke.particleEmitter;
		// The smoke emits nothing before Reset.
		Assert.Equal(0, emitter.particleCount);
		smoke.Reset();
		Host.RunFrames(5);
		// Five frames after Reset the emit flag is off, yet the count still grows between frame 5
		// and frame 15. The count falls back to 0 within 3.5 more seconds.
		Assert.False(emitter.emit);
		int early = emitter.particleCount;
		Host.RunFrames(10);
		Assert.True(emitter.particleCount > early && early > 0);
		Host.RunSeconds(3.5f);
		Assert.Equal(0, emitter.particleCount);
	}

	[Fact]
	public void CacheHandsOutFreesGrowsAndSortsAndStarRatingShowsItsLevel()
	{
		GameObject[] pieces = new GameObject[101];
		StarRating rating = null;
		ComponentStage.Load(delegate
		{
			for (int i = 0; i < pieces.Length; i++)
				pieces[i] = Scenes.Make("Piece " + i, null);
			rating = Scenes.Make<StarRating>("Stars", null);
			rating.stars = new SimpleSprite[3];
			for (int i = 0; i < 3; i++)
				rating.stars[i] = Scenes.Sprite<SimpleSprite>("Star " + i, rating.transform, 64, 64);
			rating.vines = Scenes.Sprite<UVSprite>("Vines", rating.transform, 256, 64);
			rating.useVines = true;
			rating.level = 2;
		});
		GameObject[] pool = new GameObject[100];
		// Only the first 100 pieces go into the pool; piece 100 is held back for
		// AddNewGameObjects.
		System.Array.Copy(pieces, pool, 100);
		// In DISABLE mode a handed-out object is active and a free one is inactive.
		GameObjectCache cache = new GameObjectCache(pool, GameObjectCache.InactiveMode.DISABLE);
		Assert.Same(pieces[0], cache.GetFreeGameObject());
		Assert.True(pieces[0].active && !pieces[1].active);
		// The freed piece is handed out first again, so the loop gets pieces 0 to 99 in order.
		cache.SetFreeGameObject(pieces[0]);
		Assert.False(pieces[0].active);
		for (int i = 0; i < 100; i++)
			Assert.Same(pieces[i], cache.GetFreeGameObject());
		// With every object in use the cache returns null and does not grow by itself.
		Assert.Null(cache.GetFreeGameObject());
		cache.AddNewGameObjects(new GameObject[] { pieces[100] });
		Assert.Same(pieces[100], cache.GetFreeGameObject());
		cache.SetFreeGameObject(pieces[90]);
		cache.SetFreeGameObject(pieces[10]);
		// After sorting, the two freed pieces come back in either order, and then the cache is
		// empty.
		cache.SortGameObjects();
		List<GameObject> handed = new List<GameObject>(new GameObject[] { cache.GetFreeGameObject(), cache.GetFreeGameObject() });
		Assert.True(handed.Contains(pieces[10]) && handed.Contains(pieces[90]));
		Assert.Null(cache.GetFreeGameObject());

		// Off, on and perfect cells of the star image; the vines show with perfection only.
		Host.RunFrames(1);
		// Cell x 0 is off, 0.333 is on and 0.666 is perfect. Level 2 lights two stars and leaves
		// the third off.
		Assert.Equal(new float[] { 0.333f, 0.333f, 0 }, new float[] { rating.stars[0].uvRect.x, rating.stars[1].uvRect.x, rating.stars[2].uvRect.x });
		Assert.False(rating.vines.gameObject.active);
		rating.perfection = true;
		// perfection takes effect at once, with no frame run.
		Assert.Equal(0, rating.stars[2].uvRect.x);
		Assert.True(rating.vines.gameObject.active && !rating.vines.IsHidden());
		rating.level = 7;
		// A level of 7 is held at 3, with star 0 on the perfect cell; -1 turns star 0 off.
		Assert.Equal(3, rating.level);
		Assert.Equal(0.666f, rating.stars[0].uvRect.x);
		rating.level = -1;
		Assert.Equal(0, rating.stars[0].uvRect.x);
	}

	/// <summary>
	/// A minimal achievement whose count is a plain field, so the test can move it from partial to
	/// earned.
	/// </summary>
	class Progress : IAchievement
	{
		public int count;

		public override int currCount
		{
			get { return count; }
			set { count = value; }
		}
	}

	[Fact]
	public void CampaignListAndRowsFillTheirTexts()
	{
		CampaignGraphic campaign = null;
		CampaignScrollList scroller = null;
		LeaderboardScore[] scores = new LeaderboardScore[3];
		AchievementIcon icon = null;
		ComponentStage.Load(delegate
		{
			campaign = Scenes.Make<CampaignGraphic>("Campaign", null);
			UIPanel panel = Scenes.Make<UIPanel>("Campaign Panel", campaign.transform);
			campaign.button = Scenes.Button("Campaign Button", panel.transform, null, string.Empty);
			campaign.titleText = Scenes.Text("Campaign Title", panel.transform);
			campaign.percCompleteText = Scenes.Text("Campaign Percent", panel.transform);
			scroller = Scenes.Make<CampaignScrollList>("Campaigns", null);
			scroller.list = scroller.gameObject.AddComponent<UIScrollList>();
			for (int i = 0; i < scores.Length; i++)
			{
				LeaderboardScore row = scores[i] = Scenes.Make<LeaderboardScore>("Score " + i, null);
				row.nameText = Scenes.Text("Name", row.transform);
				row.rankText = Scenes.Text("Rank", row.transform);
				row.timeText = Scenes.Text("Time", row.transform);
				row.background = Scenes.Sprite<SimpleSprite>("Background", row.transform, 900, 60);
			}
			icon = Scenes.Make<AchievementIcon>("Achievement", null);
			icon.titleText = Scenes.Text("Title", icon.transform);
			icon.descText = Scenes.Text("Description", icon.transform);
			icon.pointsText = Scenes.Text("Points", icon.transform);
			icon.bgSprite = Scenes.Sprite<UVSprite>("Background", icon.transform, 900, 100);
			icon.icon = Scenes.Sprite<UVSprite>("Icon", icon.transform, 64, 64);
		});

		campaign.SetCampaignData(new CampaignData { campaignIndex = 2, campaignName = "Volcano", percentComplete = 0.456f });
		Assert.Equal("Volcano", campaign.titleText.Text);
		// The button's Data carries the campaign index.
		Assert.Equal(2, campaign.button.Data);
		Assert.Same(campaign.button.transform.parent.GetComponent<UIPanel>(), campaign.GetPanelBase());

		Host.RunFrames(2);
		// With no items nothing is selected; after three are added the selection is index 1.
		Assert.Equal(-1, scroller.list.SelectedIndex);
		for (int i = 0; i < 3; i++)
			scroller.list.AddItem(Scenes.Make("Campaign " + i, null));
		Host.RunFrames(1);
		Assert.Equal(1, scroller.list.SelectedIndex);

		for (int i = 0; i < 3; i++)
			scores[i].SetData(new ScoreMetaData { rank = (i * 3 + 1).ToString(), name = "Player " + i, isUser = i == 2 });
		Assert.Equal("Player 1", scores[1].nameText.Text);
		// Rows alternate between the even and odd colours, and the user's row gets its own.
		Assert.Equal(LeaderboardScore.evenColor, scores[0].background.color);
		Assert.Equal(LeaderboardScore.oddColor, scores[1].background.color);
		Assert.Equal(LeaderboardScore.userColor, scores[2].background.color);

		// Achievement 19 sits in column 3, row 2 of the 8x8 icon atlas once earned.
		Progress progress = new Progress { localId = "19", title = "Collector", totalCount = 4, count = 2 };
		icon.SetData(progress);
		// At 2 of 4 the icon's UV rectangle is empty.
		Assert.Equal(new Rect(), icon.icon.uvCoords);
		progress.count = 4;
		icon.SetData(progress);
		// 19 = 2 * 8 + 3, so the cell is at 3 * 0.125 = 0.375 across and 2 * 0.125 = 0.25 up.
		Assert.Equal(new Rect(0.375f, 0.25f, 0.125f, 0.125f), icon.icon.uvCoords);
	}

	[Fact]
	public void MusicManagerStaysOneAcrossLoadsAndMutesByClipLength()
	{
		MusicManager music = null;
		AudioSource effect = null;
		ComponentStage.Load(delegate
		{
			music = Scenes.Make<MusicManager>("MusicManager", null);
			music.gameObject.AddComponent<AudioSource>().clip = Scenes.Clip("Song01", 180);
		});
		MusicManager second = null;
		Host.Build(delegate { second = Scenes.Make<MusicManager>("MusicManager", null); });
		Host.RunFrames(1);
		// The second MusicManager is gone after one frame; a destroyed object compares equal to
		// null in Unity.
		Assert.True(second == null);
		Assert.Same(music, MusicManager.Instance);

		music.sfxEnabled = false;
		AudioSource oneShot = null;
		// The second load keeps the first manager, whose sfxEnabled is still false, so the new
		// sources come up muted, even one with no clip, while the 180 s song is not.
		ComponentStage.Load(delegate
		{
			effect = Scenes.Make<AudioSource>("Click", null);
			effect.clip = Scenes.Clip("Click", 1);
			oneShot = Scenes.Make<AudioSource>("One Shot", null);
		});
		Assert.True(oneShot.mute);
		Assert.True(effect.mute);
		Assert.False(music.audio.mute);
		music.musicEnabled = false;
		music.sfxEnabled = true;
		// Each switch acts at once on the sources it covers: music mutes the song and sfx unmutes
		// the click.
		Assert.True(music.audio.mute);
		Assert.False(effect.mute);
		music.musicEnabled = true;
		// The manager is destroyed and a frame run, so later tests do not find this instance.
		UnityEngine.Object.Destroy(music.gameObject);
		Host.RunFrames(1);
	}
}
