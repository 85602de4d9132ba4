using UnityEngine;

/// <summary>
/// Persistent loading overlay that every screen shows before it leaves and hides once the next
/// one has started; the static calls do nothing while no overlay exists.
/// </summary>
public class Loading : MonoBehaviour {
	
	public SpriteText label;
	
	private static Loading _inst = null;
	
	void Awake(){
		if(_inst != null && _inst != this){
			Destroy(gameObject);
			return;
		}
		
		_inst = this;
		DontDestroyOnLoad(gameObject);
	}
	
	public static void ActivateInstance(){
		if(_inst != null){
			_inst.gameObject.SetActiveRecursively(true);
		}
	}
	
	public static void DeactivateInstance(){
		if(_inst != null){
			_inst.gameObject.SetActiveRecursively(false);
		}
	}
	
	public static void SetLabelInstance(string text){
		if(_inst != null){
			_inst.label.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
			_inst.label.Text = text;
		}
	}
}
