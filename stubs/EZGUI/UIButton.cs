// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// A push button with four states, each holding one transition from each other state.
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	// 0 normal, 1 over, 2 active, 3 disabled.
	static readonly string[] StateNames = new string[] { "Normal", "Over", "Active", "Disabled" };

	EZTransitionList[] _transitions;
	bool _subjectsSet;

	/// <summary>
	/// The transitions of a state. They start empty, with the button as their main subject.
	/// </summary>
	public EZTransitionList GetTransitions(int state)
	{
		if (_transitions == null)
		{
			_transitions = new EZTransitionList[StateNames.Length];
			for (int s = 0; s < StateNames.Length; s++)
			{
				string[] names = new string[StateNames.Length - 1];
				int n = 0;
				for (int from = 0; from < StateNames.Length; from++)
				{
					if (from != s)
						names[n++] = "From " + StateNames[from];
				}
				_transitions[s] = new EZTransitionList(names);
			}
		}

		if (!_subjectsSet)
		{
			_subjectsSet = true;
			for (int s = 0; s < _transitions.Length; s++)
			{
				EZTransition[] list = _transitions[s].list;
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].MainSubject == null)
						list[i].MainSubject = gameObject;
				}
			}
		}

		if (state < 0 || state >= _transitions.Length)
			return null;
		return _transitions[state];
	}
}
