/*
 * Plays the tiki character's animation clips by state, using clip names that must match the
 * TikiState names. ChangeState cross-fades to a clip, and ForceState starts it at once. Each
 * frame, Update moves a one-shot state on to its follow-up state once its clip is nearly done.
 */
using UnityEngine;

public class TikiMan : MonoBehaviour
{
	public enum TikiState {
		Idle = 0,
		Stretch = 1,
		Excited = 2,
		Fail = 3,
		SuccessJump = 4,
		SuccessDance = 5
	};
	
	TikiState tikiState;
	
	Animation anim;
	
	float animSpeed;
	
	// Use this for initialization
	void Start () {
		anim = GetComponentInChildren<Animation>();
		// Every clip runs at 30/9, about 3.33 times its authored speed.
		animSpeed = 30.0f / 9.0f;
		anim["Idle"].speed = animSpeed;
		anim["Stretch"].speed = animSpeed;
		anim["Excited"].speed = animSpeed;
		anim["Fail"].speed = animSpeed;
		anim["SuccessJump"].speed = animSpeed;
		anim["SuccessDance"].speed = animSpeed;
		
		tikiState = TikiState.Idle;
	}
	
	// Update is called once per frame
	void Update () {
		CheckOneShotAnimations();
	}
	
	public void ChangeState(TikiState newState)
	{
		tikiState = newState;
		switch (tikiState) {
			case TikiState.Idle:
				anim.CrossFade("Idle");
				break;
			case TikiState.Stretch:
				anim.CrossFade("Stretch");
				break;
			case TikiState.Excited:
				anim.CrossFade("Excited");
			    break;
			case TikiState.Fail:
				anim.CrossFade("Fail");
				break;
			case TikiState.SuccessJump:
				anim.CrossFade("SuccessJump");
				break;
			case TikiState.SuccessDance:
				anim.CrossFade("SuccessDance");
				break;
		}
	}
	
	public void ForceState(TikiState newState)
	{
		tikiState = newState;
		switch (tikiState) {
		case TikiState.Idle:
			anim.Play("Idle");
			break;
		case TikiState.Stretch:
			anim.Play("Stretch");
			break;
		case TikiState.Excited:
			anim.Play("Excited");
		    break;
		case TikiState.Fail:
			anim.Play("Fail");
			break;
		case TikiState.SuccessJump:
			anim.Play("SuccessJump");
			break;
		case TikiState.SuccessDance:
			anim.Play("SuccessDance");
			break;
		}
	}
	
	void CheckOneShotAnimations()
	{
		float normalizedTime = 0f;
		switch (tikiState) {
			case TikiState.Stretch:
				// Progress is time divided by length, and past 0.9 the next state begins, so the
				// cross-fade starts before the clip ends. For example, a length of 1.5 s and a
				// time of 1.4 s give 0.93.
				normalizedTime = anim["Stretch"].time / anim["Stretch"].length;
				if (normalizedTime > 0.9f) {
					ChangeState(TikiState.Idle);
				}
				break;
			case TikiState.SuccessJump:
				// A finished jump leads into the dance; every other state stays until it is
				// changed from outside.
				normalizedTime = anim["SuccessJump"].time / anim["SuccessJump"].length;
				if (normalizedTime > 0.9f) {
					ChangeState(TikiState.SuccessDance);
				}
				break;
		}	
	}
}
