using UnityEngine;

/// <summary>
/// Base of the pause, success and failure panels: a title, RESTART (hides the panel and restarts
/// the level) and MENU (leaves for the main menu through the loading overlay).
/// </summary>
public class GamePanel : MonoBehaviour {
	
	public GameStateGUI gameState;
	public SpriteText titleText;
	public UIButton restartButton;
	public UIButton menuButton;
	
	protected void Show(Phrases title) {
		gameObject.SetActiveRecursively(true);
		CommonFunctions.LocalizeText(titleText, title);
		CommonFunctions.LocalizeText(restartButton.spriteText, Phrases.RESTART);
		CommonFunctions.LocalizeText(menuButton.spriteText, Phrases.MENU);
	}
	
	public void Deactivate() {
		gameObject.SetActiveRecursively(false);
	}
	
	private void OnRestart() {
		Deactivate();
		gameState.RestartLevel();
	}
	
	private void OnMenu() {
		Loading.ActivateInstance();
		Application.LoadLevelAsync("MainMenu");
	}
}
