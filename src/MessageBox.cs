using UnityEngine;

/// <summary>
/// Two-button prompt: Initialize applies the label and button prompts and hides it, Activate shows
/// it, and a click on button i hides it and raises OnMessageBoxClosedEvt with i.
/// </summary>
public class MessageBox : MonoBehaviour {
	
	public delegate void MessageBoxClosedHandler(int index);
	public event MessageBoxClosedHandler OnMessageBoxClosedEvt;
	
	public SpriteText labelText;
	public UIButton[] buttons;
	
	public string[] prompts = new string[2];
	public string label = string.Empty;
	
	public bool isActive;
	
	public void Initialize(){
		labelText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
		labelText.Text = label;
		
		for(int i=0; i<buttons.Length; i++){
			buttons[i].spriteText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
			buttons[i].Text = prompts[i];
			buttons[i].scriptWithMethodToInvoke = this;
			buttons[i].methodToInvoke = "OnButton" + i + "Click";
		}
		
		isActive = false;
		gameObject.SetActiveRecursively(false);
	}
	
	public void Activate(){
		isActive = true;
		gameObject.SetActiveRecursively(true);
	}
	
	void OnButton0Click(){
		Close(0);
	}
	
	void OnButton1Click(){
		Close(1);
	}
	
	void Close(int index){
		isActive = false;
		gameObject.SetActiveRecursively(false);
		
		if(OnMessageBoxClosedEvt != null){
			OnMessageBoxClosedEvt(index);
		}
	}
}
