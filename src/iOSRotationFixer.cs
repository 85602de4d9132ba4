/*
 * Keeps its game object alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public class iOSRotationFixer : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);

	}
	
	void Start () {
		
	}
	
	void FixedUpdate () {	
	}
}
