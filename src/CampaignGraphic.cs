/*
 * Shows one campaign's name and completion text in the current language font. It also stores the
 * campaign index in the button's Data, where a click handler can read it.
 */
using UnityEngine;

public class CampaignGraphic : MonoBehaviour {
	
	public UIButton button;
	public SpriteText titleText;
	public SpriteText percCompleteText;
	
	
	// Use this for initialization
	void Start () {
	}
	
	public UIPanel GetPanelBase(){
		// Returns null when the button's parent has no UIPanel.
		return (UIPanel)button.gameObject.transform.parent.GetComponent(typeof(UIPanel));
	}
	
	public void SetCampaignData(CampaignData cd){
		titleText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
		titleText.Text = cd.campaignName;
		
		percCompleteText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
		percCompleteText.Text = CommonFunctions.GeneratePercentCompletePhrases(cd.percentComplete);
		
		button.Data = cd.campaignIndex;
	}
}
