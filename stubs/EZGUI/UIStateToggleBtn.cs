// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// A button that steps through its states, one per press.
using UnityEngine;

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public int stateCount = 2;

	[SerializeField]
	int _state;

	public void SetToggleState(int s)
	{
		if (s < 0 || s >= stateCount)
			return;
		_state = s;
	}

	// A press moves to the next state, wrapping after the last.
	protected override void OnPressed()
	{
		if (stateCount > 0)
			_state = (_state + 1) % stateCount;
	}
}
