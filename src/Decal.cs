using UnityEngine;

/// <summary>
/// A decal's id and placement, written and read by LevelFormat.
/// </summary>
public class Decal : MonoBehaviour {
	public int id;
	public float rx;
	public float ry;
	public float rz;
	public float width = 1;
	public float height = 1;
}
