/*
 * Stretches a background sprite to fill this camera's orthographic view and crops its UVs so the
 * texture keeps its proportions. This is redone on enable, on level load and whenever an
 * AspectRatio on the same object raises Changed.
 */
using UnityEngine;

public class BackgroundCamera : MonoBehaviour {

	public Texture2D texture;
	public SimpleSprite sprite;
	public bool anchorTop;
	public bool updateTexture = true;
	
	private Camera _camera;

	void OnEnable() {
		_camera = (Camera)GetComponent(typeof(Camera));	
		ResizeCamera();
		AspectRatio aspect = GetComponent<AspectRatio>();
		if(aspect != null) {
			aspect.Changed += ResolutionChanged;
		}
	}
	
	void OnDisable() {
		AspectRatio aspect = GetComponent<AspectRatio>();
		if(aspect != null) {
			aspect.Changed -= ResolutionChanged;
		}
	}
	
	void OnLevelWasLoaded() {
		ResizeCamera();
	}
	
	private void ResizeCamera() {
		sprite.SetSize(_camera.orthographicSize*2*_camera.aspect,_camera.orthographicSize*2);
		
		Vector2 uvImage = new Vector2();
		float imgWidth = sprite.width;
		float imgHeight = sprite.height;
		
		// For a sprite 20 wide and 10 high, the UVs are (1, 0.5) and offsetY is 0.25, so the
		// centered rect spans y 0.25 to 0.75; anchorTop doubles the offset to show 0.5 to 1.
		if(imgWidth > imgHeight) {
			uvImage.x = (1.0f);
			uvImage.y = (imgHeight/imgWidth);
		} else {
			uvImage.x = (imgWidth/imgHeight);
			uvImage.y = (1.0f);
		}
			
		float aspectRatio = uvImage.x/uvImage.y;

		float offsetX = 0;
		float offsetY = 0;
		
		if(aspectRatio > 1) {
			offsetY = (1.0f-uvImage.y)/2;
		} else {
			offsetX = (1.0f-uvImage.x)/2;
		}

		Rect uvRect;
		if(anchorTop) {
			uvRect = new Rect( 0+offsetX, 0+offsetY*2,uvImage.x,uvImage.y);
		} else {
			uvRect = new Rect( 0+offsetX, 0+offsetY,uvImage.x,uvImage.y);
		}
		
		sprite.SetUVs(uvRect);
		if(updateTexture) {
			sprite.gameObject.renderer.material.mainTexture = texture;
		}
	}
	
	private void ResolutionChanged(AspectRatio sender) {
		ResizeCamera();
	}

}
