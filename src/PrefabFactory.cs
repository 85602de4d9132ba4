using UnityEngine;

/// <summary>
/// Holds the prefabs that LevelFormat builds a level from, on the /PrefabFactory object.
/// </summary>
public class PrefabFactory : MonoBehaviour {
	
	public GameObject block;
	public GameObject wedge;
	public GameObject halfWedge;
	public GameObject quarterWedge;
	public GameObject blockSmall;
	public GameObject explosive;
	public GameObject trigger;
	public GameObject jet;
	
	public GameObject decalMonkey;
	public GameObject decalArrow;
	public GameObject decalEyeGear;
	public GameObject decalCubes;
	public GameObject decalSnake;
	public GameObject decalBoneHead;
	public GameObject decalSun;
	public GameObject decalShapes;
	public GameObject decalBlueFlowersTall;
	public GameObject decalCenterVineFlowers;
	public GameObject decalCenterVine;
	public GameObject decalPinkFlowersTall;
	public GameObject decalVenusFlytrap;
	public GameObject decalSmallVine;
	
	public Material decalMaterial;
	public Material blockMaterial;
	
	/// <summary>
	/// An active copy that keeps the prefab's name, since LevelFormat tells blocks apart by name.
	/// </summary>
	public GameObject CreatePrefab(GameObject go) {
		GameObject copy = (GameObject)Instantiate(go);
		copy.name = go.name;
		copy.SetActiveRecursively(true);
		return copy;
	}
	
	/// <summary>
	/// Decal prefabs are Placeable; on a block the decal is tagged Decal, so the block's record
	/// carries it by id instead of a Placeable record of its own.
	/// </summary>
	public void SetDecal(GameObject block, GameObject decal) {
		decal.tag = LevelFormat.DECAL;
		decal.transform.parent = block.transform;
		decal.transform.localPosition = Vector3.zero;
		decal.transform.localRotation = Quaternion.identity;
	}
}
