/*
 * Draws up to three star sprites and an optional vines sprite from a level clamped to 0–3 and a
 * perfection flag. Both setters redraw, and Start reapplies the serialized values so the graphics
 * match what was set in the inspector.
 */
using UnityEngine;

public class StarRating : MonoBehaviour {

	public static Vector2 LowerLeftOn = new Vector2(0.0f, 0.0f);
	public static Vector2 LowerLeftOff = new Vector2(128.0f, 0.0f);
	
	private static Rect StarOff = new Rect(0.0f, 0.0f, 0.333f, 0.5f);
	private static Rect StarOn = new Rect(0.333f, 0.0f, 0.333f, 0.5f);
	private static Rect StarPerf = new Rect(0.666f, 0.0f, 0.333f, 0.5f);
	
	
	public int initialLevel;
	
	[SerializeField]
	private int _level;
	public int level{ 
		get{ return _level; } 
		set{ 
			_level = value;
			// Clamps the value, so 5 becomes 3 and -1 becomes 0.
			if(_level > 3){
				_level = 3;
			}else if(_level < 0){
				_level = 0;
			}
			UpdateStarGraphics();			
		} 
	}
	
	void Start(){
		level = _level;
		perfection = _perfection;
	}
	
	[SerializeField]
	private bool _perfection;
	public bool perfection{ 
		get{
			return _perfection; 
		} 
		set{ 
			_perfection = value;
			
			if(vines != null){
				// Vines are active only when useVines and perfection are both true.
				vines.gameObject.SetActiveRecursively(useVines && _perfection);
			}
			
			UpdateStarGraphics();
		} 
	}
	
	public bool useVines;
	
	public SimpleSprite[] stars;
	public UVSprite vines;
	
	public void UpdateStarGraphics(){
		
		
		// if have perfection, show all three stars
		if(_level == 3 && perfection){
			for(int i=0; i<stars.Length; i++){
				stars[i].SetUVs(StarPerf);
			}
		}else{
			
			// reset all stars to off image
			for(int i=0; i<stars.Length; i++){
				stars[i].SetUVs(StarOff);
			}
			
			// now fill in stars that should be on
			for(int i=0; i<_level; i++){
				stars[i].SetUVs(StarOn);
			}
		}
		
		if(vines != null){
			vines.Hide(!(useVines && perfection));
		}
	}
}
