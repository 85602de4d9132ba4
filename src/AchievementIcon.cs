/*
 * Fills one achievement row from an IAchievement and tints its background and three labels by
 * earned state. SetData must run before the row is shown, because it sets the fields that
 * UpdateTextColors and UpdateIcon read.
 */
using UnityEngine;

public class AchievementIcon : MonoBehaviour {

	static public Color activeTextColor = new Color(0.75f, 0.75f, 0.75f, 1);
	static public Color inactiveTextColor = new Color(0.35f, 0.35f, 0.35f, 1);
	
	public SpriteText titleText;
	public SpriteText descText;
	public SpriteText pointsText;
	
	bool _isEarned = false;
	/// <summary>
	/// Changing this repaints the colors but leaves the icon UVs unchanged. Setting the value it
	/// already holds does nothing.
	/// </summary>
	public bool isEarned{
		get{ return _isEarned; }
		set{ 
			if(value != _isEarned){
				_isEarned = value;
				UpdateTextColors();
			}
		}
	}
	
	public UVSprite bgSprite;
	
	public UVSprite icon;
	
	public UIListItemContainer listItemContainer;
	
	private int _localId;
	
	private Rect _uvCoords;
	
	// Use this for initialization
	void Start () {
	}
	
	public void SetData(IAchievement a){
		
		if(LangUtil.currentLang == "ru"){
			titleText.characterSize = 80;
		}else{
			titleText.characterSize = 96;
		}
		
		titleText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
		titleText.Text = a.title;
		
		if(a.totalCount > 1){
			titleText.Text += " ("+Mathf.Floor(a.percentage*100)+"%)";
		}
		
		descText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
		descText.Text = a.description;
		
		pointsText.Text = a.value + "";
		
		_isEarned = a.isAchieved;
		
		// int.Parse throws FormatException when localId is not an integer string.
		_localId = int.Parse(a.localId);
		
		UpdateTextColors();
		
		UpdateIcon();
	}
	
	void UpdateTextColors(){
		Color c;
		if(_isEarned){
			c = activeTextColor;
		}else{
			c = inactiveTextColor;
		}
		
		bgSprite.SetColor(c);
		titleText.SetColor(c);
		descText.SetColor(c);
		pointsText.SetColor(c);
	}
	
	void UpdateIcon(){
		if(_isEarned){
			// The icon atlas is treated as an 8x8 grid of 0.125-wide cells. For example, localId
			// 11 gives col 3 and row 1, so u is 0.375 and v is 0.125. Unearned rows keep the UVs
			// they already had.
			int col = _localId % 8;
			float row = Mathf.Floor(_localId*0.125f);
			
			float v = row * 0.125f;
			float u = col * 0.125f;
			
			icon.uvCoords = new Rect(u, v, 0.125f, 0.125f);
		}
	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
