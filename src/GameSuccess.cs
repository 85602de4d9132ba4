using UnityEngine;

/// <summary>
/// The success panel: saves the run's score, then shows the time, the stars, a new best time, newly
/// unlocked levels, and NEXT LEVEL (when there is one), RESTART and MENU.
/// </summary>
public class GameSuccess : GamePanel {
	
	public SpriteText timeText;
	public StarRating stars;
	public SpriteText highScoreText;
	public SpriteText unlockedText;
	public UIButton nextButton;
	
	private EZTransition _starsTrans;
	private LevelData _nextLevel;
	
	public void InitAnimations() {
		_starsTrans = new EZTransition("StarsIn");
		AnimParams punch = _starsTrans.AddElement(EZAnimation.ANIM_TYPE.PunchScale);
		punch.duration = 0.5f;
		punch.vec = new Vector3(0.5f, 0.5f, 0);
		_starsTrans.MainSubject = stars.gameObject;
	}
	
	/// <summary>
	/// The run is perfect when the crate never left the platform.
	/// </summary>
	public void Activate(LevelData level, float time) {
		bool perfection = LevelManager.Instance.perfection;
		bool newBest = level.userDataLevel.SetScore(time, perfection);
		bool unlocked = UserData.Instance.CalculateUnlockedLevels();
		UserData.Instance.UpdateCampaigns();
		SocialMedia.Instance.SubmitScore(level.id, time, perfection);
		_nextLevel = GlobalSettings.Instance.GetNextLevel();
		
		Show(Phrases.SUCCESS_TITLE);
		highScoreText.gameObject.SetActiveRecursively(newBest);
		unlockedText.gameObject.SetActiveRecursively(unlocked);
		nextButton.gameObject.SetActiveRecursively(_nextLevel != null);
		
		CommonFunctions.LocalizeText(timeText, CommonFunctions.GenerateTimeString(time));
		CommonFunctions.LocalizeText(highScoreText, Phrases.SUCCESS_HIGH_SCORE);
		CommonFunctions.LocalizeText(unlockedText, Phrases.SUCCESS_LEVELS_UNLOCKED);
		CommonFunctions.LocalizeText(nextButton.spriteText, Phrases.NEXT_LEVEL);
		stars.level = level.userDataLevel.starCount;
		stars.perfection = level.userDataLevel.perfection;
		_starsTrans.Start();
		
		AudioManager.Instance.PlaySuccess();
	}
	
	private void OnNextLevel() {
		GlobalSettings.Instance.level = _nextLevel;
		Loading.ActivateInstance();
		Application.LoadLevelAsync("Game");
	}
}
