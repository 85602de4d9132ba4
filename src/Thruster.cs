using UnityEngine;

// Cycles through an array of textures on the thruster renderers.
public class Thruster : MonoBehaviour {
	// total range of textures to choose from.
	public Texture[] textures; 
	
	// How long to wait between each texture change.
	public float changeInterval;
	
	public MeshRenderer meshRenderer1, meshRenderer2;
	
	private void Start () {
		
	}
	
	private void Update () {
		if(textures.Length == 0) {
			return;
		}
		
		// The frame index comes from global time, so both renderers, and every Thruster, show the
		// same texture in step.
		int index = (int) (Time.time / changeInterval);
		index = index % textures.Length;
		
		if (meshRenderer1 != null) {
			meshRenderer1.material.mainTexture = textures[index];
		}
		if (meshRenderer2 != null) {
			meshRenderer2.material.mainTexture = textures[index];
		}
	}
}
