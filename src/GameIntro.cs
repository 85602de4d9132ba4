using UnityEngine;

/// <summary>
/// The panel before a level: its index, name and best time, and START (wired to
/// GameStateGUI.ActivateHUD in the scene).
/// </summary>
public class GameIntro : MonoBehaviour {
	
	public SpriteText indexText;
	public SpriteText nameText;
	public SpriteText bestTimeText;
	public UIButton startButton;
	
	public void Activate(LevelData level) {
		gameObject.SetActiveRecursively(true);
		
		CommonFunctions.LocalizeText(indexText, CommonFunctions.GenerateLevelIndexString(level.campaignIndex, level.levelIndex));
		CommonFunctions.LocalizeText(nameText, level.levelName);
		if(level.userDataLevel.isComplete) {
			CommonFunctions.LocalizeText(bestTimeText, LangUtil.phrases[(int)Phrases.YOUR_BEST_TIME] + " " + CommonFunctions.GenerateTimeString(level.userDataLevel.time));
		} else {
			CommonFunctions.LocalizeText(bestTimeText, Phrases.NO_RECORD_SET);
		}
		CommonFunctions.LocalizeText(startButton.spriteText, Phrases.START);
	}
	
	public void Deactivate() {
		gameObject.SetActiveRecursively(false);
	}
}
