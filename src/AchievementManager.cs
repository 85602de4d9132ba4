/*
 * Holds the game's achievements as a lazily created singleton. The constructor registers each
 * entry with its id, points and step count, loads the player's saved progress into it, then fills
 * in localized titles and computes the earned totals. Lookups scan the list by local id or by ofId
 * and give null when nothing matches. DownloadFromOnline asks every entry to fetch its online
 * state and then raises a static event.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every achievement of the game: ids, points and step counts from AchievementConstants, titles and
/// descriptions from LangUtil, progress from UserData; earnedCount and userPoints are the totals
/// RecalculateUserPoints last found.
/// </summary>
public class AchievementManager {
	
	public delegate void AchievementsDownloadedHandler();
	/// <summary>
	/// Raised by DownloadFromOnline right after its loop over the entries; when nothing has
	/// subscribed, the null check skips it.
	/// </summary>
	public static event AchievementsDownloadedHandler OnAchievementsDownloadedOnlineEvt;
	
	private static AchievementManager _inst;
	/// <summary>
	/// The first access runs the constructor, so AchievementConstants, LangUtil and saved user data
	/// are read at that moment.
	/// </summary>
	public static AchievementManager Instance {
		get {
			if(_inst == null) {
				_inst = new AchievementManager();
			}
			return _inst;
		}
	}
	
	/// <summary>
	/// Order follows the Add calls; both lookups return the first match, so a repeated id would
	/// hide the later entries.
	/// </summary>
	public List<IAchievement> achievementList = new List<IAchievement>();
	public int earnedCount;
	public int userPoints;
	
	public AchievementManager() {
		Add(AchievementConstants.SunnySkiesCompleted, AchievementConstants.SunnySkiesCompleted_Points, AchievementConstants.SunnySkiesCompleted_Count);
		Add(AchievementConstants.DuskCompleted, AchievementConstants.DuskCompleted_Points, AchievementConstants.DuskCompleted_Count);
		Add(AchievementConstants.StarlightCompleted, AchievementConstants.StarlightCompleted_Points, AchievementConstants.StarlightCompleted_Count);
		Add(AchievementConstants.GoldenSkies, AchievementConstants.GoldenSkies_Points, AchievementConstants.GoldenSkies_Count);
		Add(AchievementConstants.GoldenEvenings, AchievementConstants.GoldenEvenings_Points, AchievementConstants.GoldenEvenings_Count);
		Add(AchievementConstants.GoldenStarlight, AchievementConstants.GoldenStarlight_Points, AchievementConstants.GoldenStarlight_Count);
		Add(AchievementConstants.PerfectionistVol_1, AchievementConstants.PerfectionistVol_1_Points, AchievementConstants.PerfectionistVol_1_Count);
		Add(AchievementConstants.PerfectionistVol_2, AchievementConstants.PerfectionistVol_2_Points, AchievementConstants.PerfectionistVol_2_Count);
		Add(AchievementConstants.PerfectionistVol_3, AchievementConstants.PerfectionistVol_3_Points, AchievementConstants.PerfectionistVol_3_Count);
		Add(AchievementConstants.DoABarrelRoll, AchievementConstants.DoABarrelRoll_Points, AchievementConstants.DoABarrelRoll_Count);
		Add(AchievementConstants.FromDowntown, AchievementConstants.FromDowntown_Points, AchievementConstants.FromDowntown_Count);
		Add(AchievementConstants.SafeLanding, AchievementConstants.SafeLanding_Points, AchievementConstants.SafeLanding_Count);
		Add(AchievementConstants.BoomGoestheDynamite, AchievementConstants.BoomGoestheDynamite_Points, AchievementConstants.BoomGoestheDynamite_Count);
		Add(AchievementConstants.PracticeMakesPerfect, AchievementConstants.PracticeMakesPerfect_Points, AchievementConstants.PracticeMakesPerfect_Count);
		Add(AchievementConstants.PunchitChewy, AchievementConstants.PunchitChewy_Points, AchievementConstants.PunchitChewy_Count);
		Add(AchievementConstants.MarathonMan, AchievementConstants.MarathonMan_Points, AchievementConstants.MarathonMan_Count);
		Add(AchievementConstants.Weightless, AchievementConstants.Weightless_Points, AchievementConstants.Weightless_Count);
		Add(AchievementConstants.HangTen, AchievementConstants.HangTen_Points, AchievementConstants.HangTen_Count);
		Add(AchievementConstants.WreckingCrew, AchievementConstants.WreckingCrew_Points, AchievementConstants.WreckingCrew_Count);
		Add(AchievementConstants.TopoftheClass, AchievementConstants.TopoftheClass_Points, AchievementConstants.TopoftheClass_Count);
		Add(AchievementConstants.NailedIt, AchievementConstants.NailedIt_Points, AchievementConstants.NailedIt_Count);
		
		// Must follow the Add calls so there are entries to name; if LangUtil has not loaded its
		// names yet, titles stay unset until UpdateLanguage is called again.
		UpdateLanguage();
		// Runs after every entry has loaded its saved progress, so the totals match it.
		RecalculateUserPoints();
	}
	
	private void Add(string id, int points, int count) {
		IAchievement a = new IAchievement();
		a.localId = id;
		a.value = points;
		a.totalCount = count;
		// The saved progress of the current player.
		a.UserChanged();
		achievementList.Add(a);
	}
	
	/// <summary>
	/// Returns null for an unknown id, so a caller that uses the result directly needs an id
	/// registered in the constructor.
	/// </summary>
	public IAchievement GetAchievement(string id) {
		for(int i=0; i<achievementList.Count; i++) {
			if(achievementList[i].localId == id) {
				return achievementList[i];
			}
		}
		return null;
	}
	
	public IAchievement GetAchievementFromOFID(string ofId) {
		for(int i=0; i<achievementList.Count; i++) {
			if(achievementList[i].ofId == ofId) {
				return achievementList[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// The totals change only when this runs; for example, with two achieved entries worth 10 and
	/// 25 points, earnedCount becomes 2 and userPoints 35.
	/// </summary>
	public void RecalculateUserPoints() {
		earnedCount = 0;
		userPoints = 0;
		for(int i=0; i<achievementList.Count; i++) {
			if(achievementList[i].isAchieved) {
				earnedCount++;
				userPoints += achievementList[i].value;
			}
		}
	}
	
	/// <summary>
	/// Titles and descriptions in the current language; before LangUtil has loaded them there are
	/// none to take.
	/// </summary>
	public void UpdateLanguage() {
		if(LangUtil.achievementNames == null) {
			return;
		}
		string[] names;
		for(int i=0; i<achievementList.Count; i++) {
			// Element 0 is the title and element 1 the description; entries with no key in the
			// table keep their current text.
			if(LangUtil.achievementNames.TryGetValue(achievementList[i].localId, out names)) {
				achievementList[i].title = names[0];
				achievementList[i].description = names[1];
			}
		}
	}
	
	public void DownloadFromOnline() {
		for(int i=0; i<achievementList.Count; i++) {
			achievementList[i].DownloadFromOnline();
		}
		if(OnAchievementsDownloadedOnlineEvt != null) {
			OnAchievementsDownloadedOnlineEvt();
		}
	}
}
