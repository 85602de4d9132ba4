using UnityEngine;
using System.Collections.Generic;

public class AchievementManager {
	
	public delegate void AchievementsDownloadedHandler();
	public static event AchievementsDownloadedHandler OnAchievementsDownloadedOnlineEvt;
	
	private static AchievementManager _inst;
	public static AchievementManager Instance {
		get {
			if(_inst == null) {
				_inst = new AchievementManager();
			}
			return _inst;
		}
	}
	
	public List<IAchievement> achievementList = new List<IAchievement>();
	public int earnedCount;
	public int userPoints;
	
	public IAchievement GetAchievement(string id) {
		return null;
	}
	
	public IAchievement GetAchievementFromOFID(string ofId) {
		return null;
	}
	
	public void RecalculateUserPoints() {
	}
	
	public void UpdateLanguage() {
	}
	
	public void DownloadFromOnline() {
	}
}
