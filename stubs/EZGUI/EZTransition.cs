// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// Transitions: a set of animations on a main subject (and, for fades, its sub-subjects) that
// run over unscaled time once started, and tell their end delegates when the last one ends.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void EZTransitionEndDelegate(EZTransition transition);

/// <summary>
/// The transitions of one control state.
/// </summary>
public class EZTransitionList
{
	public EZTransition[] list;

	public EZTransitionList(string[] names)
	{
		list = new EZTransition[names.Length];
		for (int i = 0; i < names.Length; i++)
			list[i] = new EZTransition(names[i]);
	}
}

public class EZTransition
{
	// One animation of the transition and what it captured when it began.
	class Element
	{
		public EZAnimation.ANIM_TYPE type;
		public AnimParams animParams;
		public bool begun;
		public bool done;
		public GameObject subject;
		public Vector3 fromVec;
		public List<Component> targets = new List<Component>();
		public List<Color> fromColors = new List<Color>();

		public Element(EZAnimation.ANIM_TYPE type, AnimParams p)
		{
			this.type = type;
			animParams = p;
		}
	}

	public string name;

	GameObject _mainSubject;
	List<GameObject> _subSubjects = new List<GameObject>();
	List<Element> _elements = new List<Element>();
	List<EZTransitionEndDelegate> _endDelegates = new List<EZTransitionEndDelegate>();
	bool _running;
	float _startTime;
	Action _tick;

	public EZTransition(string name)
	{
		this.name = name;
		_tick = Tick;
	}

	public GameObject MainSubject
	{
		get { return _mainSubject; }
		set { _mainSubject = value; }
	}

	// The elements' settings in order; the same objects, so a change to one is kept.
	public AnimParams[] animParams
	{
		get
		{
			AnimParams[] result = new AnimParams[_elements.Count];
			for (int i = 0; i < _elements.Count; i++)
				result[i] = _elements[i].animParams;
			return result;
		}
	}

	public AnimParams AddElement(EZAnimation.ANIM_TYPE type)
	{
		AnimParams p = new AnimParams();
		_elements.Add(new Element(type, p));
		return p;
	}

	public void AddSubSubject(GameObject go)
	{
		if (go == null || _subSubjects.Contains(go))
			return;
		_subSubjects.Add(go);
	}

	/// <summary>
	/// Takes the elements of src, each with its own copy of the settings.
	/// </summary>
	public void Copy(EZTransition src)
	{
		if (src == null || ReferenceEquals(src, this))
			return;
		_elements = new List<Element>();
		for (int i = 0; i < src._elements.Count; i++)
			_elements.Add(new Element(src._elements[i].type, src._elements[i].animParams.Clone()));
	}

	public void AddTransitionEndDelegate(EZTransitionEndDelegate del)
	{
		if (del != null)
			_endDelegates.Add(del);
	}

	public void RemoveTransitionEndDelegate(EZTransitionEndDelegate del)
	{
		if (del != null)
			_endDelegates.Remove(del);
	}

	public bool IsRunning()
	{
		return _running;
	}

	/// <summary>
	/// Starts the transition, or starts it again from the beginning when it runs. Nothing moves
	/// before the next frame.
	/// </summary>
	public void Start()
	{
		for (int i = 0; i < _elements.Count; i++)
		{
			_elements[i].begun = false;
			_elements[i].done = false;
		}
		_startTime = Time.realtimeSinceStartup;
		if (!_running)
		{
			_running = true;
			if (!Engine.tickers.Contains(_tick))
				Engine.tickers.Add(_tick);
		}
	}

	/// <summary>
	/// Ends a running transition at once: every element at its end value, then the end
	/// delegates. A stopped transition is left alone.
	/// </summary>
	public void StopSafe()
	{
		if (!_running)
			return;
		for (int i = 0; i < _elements.Count; i++)
		{
			Element e = _elements[i];
			if (e.done)
				continue;
			if (!e.begun)
				Begin(e);
			Apply(e, 1f);
			e.done = true;
		}
		End();
	}

	// Once a frame while running, in unscaled time.
	void Tick()
	{
		if (!_running)
		{
			Engine.tickers.Remove(_tick);
			return;
		}
		float now = Time.realtimeSinceStartup;
		// Started this frame: it moves from the next one.
		if (now <= _startTime)
			return;
		float elapsed = now - _startTime;

		bool allDone = true;
		for (int i = 0; i < _elements.Count; i++)
		{
			Element e = _elements[i];
			if (e.done)
				continue;
			AnimParams p = e.animParams;
			if (elapsed < p.delay)
			{
				allDone = false;
				continue;
			}
			if (!e.begun)
				Begin(e);
			float progress = p.duration > 0f ? (elapsed - p.delay) / p.duration : 1f;
			if (progress >= 1f)
			{
				Apply(e, 1f);
				e.done = true;
			}
			else
			{
				Apply(e, progress);
				allDone = false;
			}
		}

		if (allDone)
			End();
	}

	void End()
	{
		_running = false;
		Engine.tickers.Remove(_tick);
		// A delegate may remove itself, or start this transition again.
		List<EZTransitionEndDelegate> delegates = new List<EZTransitionEndDelegate>(_endDelegates);
		for (int i = 0; i < delegates.Count; i++)
			delegates[i](this);
	}

	// The element begins after its delay: it takes its subjects and their current values.
	void Begin(Element e)
	{
		e.begun = true;
		e.subject = _mainSubject;
		e.targets.Clear();
		e.fromColors.Clear();

		switch (e.type)
		{
		case EZAnimation.ANIM_TYPE.Translate:
			if (e.subject != null)
				e.fromVec = e.subject.transform.localPosition;
			break;
		case EZAnimation.ANIM_TYPE.Scale:
		case EZAnimation.ANIM_TYPE.PunchScale:
			if (e.subject != null)
				e.fromVec = e.subject.transform.localScale;
			break;
		default:
			List<GameObject> subjects = new List<GameObject>();
			if (_mainSubject != null)
				subjects.Add(_mainSubject);
			for (int i = 0; i < _subSubjects.Count; i++)
			{
				if (_subSubjects[i] != null && !subjects.Contains(_subSubjects[i]))
					subjects.Add(_subSubjects[i]);
			}
			for (int i = 0; i < subjects.Count; i++)
				AddFadeTargets(e, subjects[i]);
			break;
		}
	}

	static void AddFadeTargets(Element e, GameObject go)
	{
		if (e.type == EZAnimation.ANIM_TYPE.FadeMaterial)
		{
			Renderer r = go.renderer;
			if (r != null)
			{
				e.targets.Add(r);
				e.fromColors.Add(r.material.color);
			}
			return;
		}

		Type type = e.type == EZAnimation.ANIM_TYPE.FadeSprite ? typeof(SpriteRoot) : typeof(SpriteText);
		Component[] found = go.GetComponents(type);
		for (int i = 0; i < found.Length; i++)
		{
			e.targets.Add(found[i]);
			if (found[i] is SpriteRoot)
				e.fromColors.Add(((SpriteRoot)found[i]).color);
			else
				e.fromColors.Add(((SpriteText)found[i]).color);
		}
	}

	// Sets the element's value at progress (0 to 1); at 1 it is exactly the end value.
	static void Apply(Element e, float progress)
	{
		AnimParams p = e.animParams;
		float t = progress >= 1f ? 1f : EZAnimation.Ease(p.easing, progress);
		bool fromTo = p.mode == EZAnimation.ANIM_MODE.FromTo;

		switch (e.type)
		{
		case EZAnimation.ANIM_TYPE.Translate:
			if (e.subject != null)
				e.subject.transform.localPosition = LerpVector(fromTo ? p.vec : e.fromVec, fromTo ? p.vec2 : p.vec, t);
			break;
		case EZAnimation.ANIM_TYPE.Scale:
			if (e.subject != null)
				e.subject.transform.localScale = LerpVector(fromTo ? p.vec : e.fromVec, fromTo ? p.vec2 : p.vec, t);
			break;
		case EZAnimation.ANIM_TYPE.PunchScale:
			if (e.subject != null)
			{
				float swell = progress >= 1f ? 0f : Mathf.Sin(Mathf.PI * t);
				e.subject.transform.localScale = e.fromVec + p.vec * swell;
			}
			break;
		default:
			for (int i = 0; i < e.targets.Count; i++)
			{
				Component target = e.targets[i];
				if (target == null)
					continue;
				Color c = LerpColor(fromTo ? p.color : e.fromColors[i], fromTo ? p.color2 : p.color, t);
				if (target is SpriteRoot)
					((SpriteRoot)target).SetColor(c);
				else if (target is SpriteText)
					((SpriteText)target).SetColor(c);
				else if (target is Renderer)
					((Renderer)target).material.color = c;
			}
			break;
		}
	}

	static Vector3 LerpVector(Vector3 a, Vector3 b, float t)
	{
		return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}

	static Color LerpColor(Color a, Color b, float t)
	{
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}
}
