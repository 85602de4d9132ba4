/*
 * Base for objects a BoxTrigger switches: it registers with the trigger, and _currentAction
 * becomes defaultAction, enterAction or exitAction as Restart, TriggerEnter or TriggerExit runs.
 */
using UnityEngine;

public class Triggerable : MonoBehaviour {
	public BoxTrigger trigger;
	
	public int triggerID;
	
	public bool enterAction;
	public bool exitAction;
	public bool defaultAction = true;
	
	protected bool _currentAction = true;
	
	public void Start() {
		if(trigger != null) {
			trigger.AddTriggerable(this);
		}
		
		Restart();
	}
	
	public virtual void Restart() {
		_currentAction = defaultAction;
	}
	
	public virtual void TriggerEnter() {
		_currentAction = enterAction;
	}
	
	public virtual void TriggerExit() {
		_currentAction = exitAction;
	}
}
