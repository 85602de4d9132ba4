using UnityEngine;

/// <summary>
/// Full-screen sprite over the game whose alpha fades the view.
/// </summary>
public class Fader : MonoBehaviour {
	
	public SimpleSprite sprite;
	
	public void SetAlpha(float alpha){
		Color c = sprite.color;
		c.a = alpha;
		sprite.SetColor(c);
	}
}
