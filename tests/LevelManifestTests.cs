/*
 * Checks that the level manifest gives campaigns and levels their indices from manifest order,
 * finds them by index, name or id, returns null for unknown names and ids, and builds each level's
 * analytic id from its campaign and level index.
 */
using Xunit;

public class LevelManifestTests
{
	[Fact]
	public void CampaignsTakeManifestOrderIndicesAndAnalyticIds()
	{
		InProcess.Start();
		LevelManifestManager manifest = LevelManifestManager.Instance;
		Assert.Equal(3, manifest.NumCampaigns());
		CampaignData dusk = manifest.GetCampaign(1);
		Assert.Equal(1, dusk.campaignIndex);
		Assert.Same(dusk, manifest.GetCampaign("Dusk"));
		Assert.Null(manifest.GetCampaign("Nowhere"));
		Assert.Equal(20, dusk.levels.Count);

		LevelData third = dusk.levels[3];
		Assert.Equal(3, third.levelIndex);
		Assert.Equal(1, third.campaignIndex);
		// Dusk has campaign index 1 and this level has index 3, yet its id starts "2.03": the
		// campaign number is counted from one and the level is counted from zero in two digits, as
		// level 12 giving "2.12" shows.
		Assert.StartsWith("2.03 ", third.analyticId);
		Assert.StartsWith("2.12 ", dusk.levels[12].analyticId);
		Assert.Same(third, manifest.GetLevelById(third.id));
		Assert.Null(manifest.GetLevelById("no such level"));
	}
}
