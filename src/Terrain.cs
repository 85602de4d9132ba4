/*
 * Uses the low-detail mesh for both rendering and collision when DISPLAY_QUALITY is 1, and the
 * high-detail mesh otherwise.
 */
using UnityEngine;

public class Terrain : MonoBehaviour {
	public Mesh highMesh;
	public Mesh lowMesh;
	
	private void Start () {
		MeshFilter filter = this.GetComponent<MeshFilter>();
		MeshCollider cldr = this.GetComponent<MeshCollider>();
		if(UserData.Instance.GetIntOption("DISPLAY_QUALITY") == 1) {
			filter.mesh = lowMesh;
			cldr.sharedMesh = lowMesh;
		}else{
			filter.mesh = highMesh;
			cldr.sharedMesh = highMesh;
		}
	}
}
