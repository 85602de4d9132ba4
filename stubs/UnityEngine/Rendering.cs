// Stand-in for the Unity engine's rendering and media components: plain holders of what the
// scripts set and read (materials, meshes, cameras, lights, audio, legacy animation and
// particles). Nothing is drawn or heard; PlayOneShot logs the clip, animations advance their
// time while playing and particle emitters keep a particle count.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public float mipMapBias;
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are dropped, unlike Unity, where the texture keeps its size.
		/// </summary>
		public Texture2D(int width, int height)
		{
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		public Texture mainTexture;

		public Material()
		{
			_colors["_Color"] = Color.white;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return _colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color c)
		{
			_colors[propertyName] = c;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Bounds bounds;

		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> all = new List<Vector3>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null)
					continue;
				foreach (Vector3 v in ci.mesh.vertices)
					all.Add(ci.transform.MultiplyPoint(v));
			}
			vertices = all.ToArray();
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			bounds = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices)
				bounds.Encapsulate(v);
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>
		/// Hands out the shared mesh itself, unlike Unity, which gives each filter its own copy, so
		/// edits here reach every user of that mesh.
		/// </summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
					sharedMesh = new Mesh();
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		/// <summary>
		/// Returns the shared material itself rather than Unity's per-renderer copy, so a colour
		/// set here changes every renderer sharing it.
		/// </summary>
		public Material material
		{
			get
			{
				if (sharedMaterial == null)
					sharedMaterial = new Material();
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 100;
		public int cullingMask = -1;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1;
	}

	public class AudioClip : Object
	{
		float _length;

		public AudioClip(string name, float length)
		{
			_name = name;
			_length = length;
		}

		public float length { get { return _length; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		bool _playing;

		public bool isPlaying { get { return _playing; } }

		public void Play() { _playing = true; }
		public void Pause() { _playing = false; }

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			// Only logs; volumeScale is ignored, unlike Unity, which scales the clip's volume by
			// it.
			Debug.Log("PlayOneShot " + (clip != null ? clip.name : "null") + (mute ? " (muted)" : string.Empty));
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public float time;
		public float length;
		public float speed = 1;
		internal bool playing;
	}

	public class Animation : Behaviour
	{
		List<AnimationState> _states = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = new AnimationState();
			s.name = newName;
			s.length = clip.length;
			_states.Add(s);
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in _states)
				{
					if (s.name == name)
						return s;
				}
				return null;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.playing;
		}

		/// <summary>
		/// An unknown name throws here, where Unity's Play returns false.
		/// </summary>
		public void Play(string name)
		{
			foreach (AnimationState s in _states)
				s.playing = false;
			AnimationState state = this[name];
			state.playing = true;
			state.time = 0;
		}

		public void CrossFade(string name)
		{
			// Switches at once with no blend, unlike Unity's fade.
			Play(name);
		}

		internal override void EngineUpdate(float deltaTime)
		{
			if (!enabled)
				return;
			foreach (AnimationState s in _states)
			{
				if (!s.playing)
					continue;
				s.time += deltaTime * s.speed;
				if (s.length > 0 && s.time > s.length)
					s.time = Mathf.Repeat(s.time, s.length);
			}
		}
	}

	// Legacy particles: a count of live particles, each with its remaining energy.
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEnergy = 1;
		public float maxEnergy = 1;
		public float minEmission = 10;
		public float maxEmission = 10;
		public float rndAngularVelocity;
		List<float> _energies = new List<float>();
		float _emitDebt;

		public int particleCount { get { return _energies.Count; } }

		public void ClearParticles()
		{
			_energies.Clear();
		}

		public void Emit()
		{
			Emit((int)Random.Range(minEmission, maxEmission));
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
				_energies.Add(Random.Range(minEnergy, maxEnergy));
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity)
		{
			_energies.Add(energy);
		}

		public void Simulate(float seconds)
		{
			for (float t = 0; t < seconds; t += Engine.FrameTime)
				EngineUpdate(Mathf.Min(Engine.FrameTime, seconds - t));
		}

		internal override void EngineUpdate(float deltaTime)
		{
			for (int i = _energies.Count - 1; i >= 0; i--)
			{
				_energies[i] -= deltaTime;
				if (_energies[i] <= 0)
					_energies.RemoveAt(i);
			}
			if (emit)
			{
				_emitDebt += Random.Range(minEmission, maxEmission) * deltaTime;
				int n = (int)_emitDebt;
				_emitDebt -= n;
				Emit(n);
			}
		}
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];
		public Vector3 rndForce;
		public Vector3 force;
	}
}
