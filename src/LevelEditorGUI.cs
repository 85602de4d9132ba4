/*
 * Resets a level for repeated runs, once at Start and again whenever R is pressed. Each reset puts
 * the platform and crate back at the start marker with no motion, and restarts every Triggerable
 * and Explosive found at startup.
 */
using UnityEngine;

public class LevelEditorGUI : MonoBehaviour {

    public GameObject start;

    public GameObject platform;
    public GameObject crate;

	Triggerable[] _triggerables;
	Explosive[] _explosives;
	
	void Start()
    {
		CacheObjects();
        ResetLevel();
    }

    void Update()
    {
        if ( Input.GetKeyDown( KeyCode.R ) ) {
            ResetLevel();
        }
    }

    public void CacheObjects()
    {
		// The lists are gathered once, so objects created after Start are not reset.
		_triggerables = FindObjectsOfType( typeof(Triggerable) ) as Triggerable[];
		_explosives = FindObjectsOfType( typeof(Explosive) ) as Explosive[]; 
    }
	
    private void ResetLevel()
    {
        platform.transform.rotation = Quaternion.identity;
        platform.transform.position = start.transform.position;
        platform.transform.rigidbody.velocity = Vector3.zero;
        platform.transform.rigidbody.angularVelocity = Vector3.zero;
        // Both bodies are placed and stilled, then kept inactive while the triggerables and
        // explosives reset, and reactivated together at the end.
        platform.SetActiveRecursively( false );

        crate.transform.rotation = Quaternion.identity;
        // The crate is placed 5.2333 units above the start point, over the platform.
        crate.transform.position = start.transform.position + new Vector3(0.0f, 5.2333f, 0.0f);
        crate.transform.rigidbody.velocity = Vector3.zero;
        crate.transform.rigidbody.angularVelocity = Vector3.zero;
        crate.SetActiveRecursively( false );

		foreach ( Triggerable t in _triggerables ) {
			t.Restart();
		}
		
		foreach ( Explosive e in _explosives ) {
			e.Reset();
		}
		
        platform.SetActiveRecursively( true );
        crate.SetActiveRecursively( true );
    }
}
