using UnityEngine;

/// <summary>
/// The pause panel: PAUSED, the level and the time so far; CONTINUE goes back through the
/// countdown.
/// </summary>
public class GamePaused : GamePanel {
	
	public SpriteText levelText;
	public SpriteText timeText;
	public UIButton continueButton;
	
	public void Initialize() {
		Deactivate();
	}
	
	public void Begin(LevelData level, string time) {
		Show(Phrases.PAUSED);
		CommonFunctions.LocalizeText(levelText, CommonFunctions.GenerateLevelIndexString(level.campaignIndex, level.levelIndex) + " " + level.levelName);
		CommonFunctions.LocalizeText(timeText, time);
		CommonFunctions.LocalizeText(continueButton.spriteText, Phrases.CONTINUE);
	}
	
	private void OnContinue() {
		Deactivate();
		gameState.ActivateHUD();
	}
}
