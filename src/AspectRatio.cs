/*
 * Records the screen width and height when the component starts, and declares a Changed event that
 * passes the sending component.
 */
using UnityEngine;

public class AspectRatio : MonoBehaviour {
   public delegate void ResolutionChanged(AspectRatio sender);
   public event ResolutionChanged Changed;

   private int _oldWidth;
   private int _oldHeight;

	// Use this for initialization
	void Start () {
      _oldWidth = Screen.width;
      _oldHeight = Screen.height;
	}
	
	void FixedUpdate () {
	}
}
