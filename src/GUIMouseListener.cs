using UnityEngine;

/// <summary>
/// Plays the select transition held in its button's Data on that button when the pointer comes
/// over it.
/// </summary>
public class GUIMouseListener : MonoBehaviour {
	
	void OnMouseEnter(){
		UIButton button = GetComponent<UIButton>();
		if(button == null){
			return;
		}
		
		EZTransition trans = button.Data as EZTransition;
		if(trans != null){
			trans.MainSubject = button.gameObject;
			trans.Start();
		}
	}
}
