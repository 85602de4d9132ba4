/*
 * Picks this renderer's material from the DISPLAY_QUALITY option when the object starts: 1 selects
 * the low material, 2 the medium one, and any other value the high one.
 */
using UnityEngine;

public class MaterialSwitcher : MonoBehaviour {
	
	public MeshRenderer meshRenderer;
	public Material highMaterial;
	public Material mediumMaterial;
	public Material lowMaterial;
	
	
	// Use this for initialization
	void Start () {
		if( UserData.Instance.GetIntOption( "DISPLAY_QUALITY" ) == 1 )
		{
			meshRenderer.material = lowMaterial;
		}
		else if( UserData.Instance.GetIntOption( "DISPLAY_QUALITY" ) == 2 )
		{
			meshRenderer.material = mediumMaterial;
		}
		else
		{
			meshRenderer.material = highMaterial;
		}
		
	}
}
