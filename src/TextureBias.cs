/*
 * Applies each configured mipmap bias to its texture at Start and on every editor gizmo draw, so
 * changes show up in the Scene view.
 */
using UnityEngine;

[System.Serializable]
public class MipmapBias {    
	public Texture texture;
	public float bias;
}

public class TextureBias : MonoBehaviour {
	
	public MipmapBias[] biases;
	
	void Start()
	{
		UpdateBiases();
	}
	
	public void OnDrawGizmosSelected() {
		UpdateBiases();
	}

	public void OnDrawGizmos() {
		UpdateBiases();
	}
	
	void UpdateBiases()
	{
		if (biases != null)
		{
			foreach (MipmapBias b in biases)
			{
				b.texture.mipMapBias = b.bias;
			}
		}
	}
}
