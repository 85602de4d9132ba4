using UnityEngine;

/// <summary>
/// Frame rate readout kept in the top left corner of the GUI camera.
/// </summary>
public class FPSCounter : MonoBehaviour {
	
	public GUICamera guiCamera;
	
	public void UpdatePosition(){
		transform.position = new Vector3(-guiCamera.CamWidth*0.5f + 50, guiCamera.CamHeight*0.5f - 30, 0);
	}
}
