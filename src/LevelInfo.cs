using UnityEngine;

/// <summary>
/// The level's own data on the /Level object, written and read by LevelFormat.
/// </summary>
public class LevelInfo : MonoBehaviour {
	public float goldTime;
	public float silverTime;
	public string levelName = string.Empty;
	public string intro = string.Empty;
	public string outro = string.Empty;
	public string id = string.Empty;
}
