// Stand-in for UnityEngine's built-in components: Animator with its controller and events,
// AudioSource and AudioClip, ParticleSystem and its modules, and the renderers, TextMesh and
// Material, which keep plain state for the host's screen print.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }

	/// <summary>
	/// A set of states, each with a length, a loop flag and events (time, function name). The
	/// file form, one state a line: "Name length loop|once [Function@time ...]".
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		internal class State
		{
			public string name;
			public float length;
			public bool loop;
			public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
		}

		internal List<State> states = new List<State>();

		internal State Find(string name) { return states.Find(s => s.name == name); }

		public static RuntimeAnimatorController Parse(string text)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			foreach (string raw in text.Split('\n'))
			{
				string[] parts = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length < 3 || parts[0].StartsWith("#")) continue;
				State state = new State { name = parts[0], length = float.Parse(parts[1], CultureInfo.InvariantCulture), loop = parts[2] == "loop" };
				for (int i = 3; i < parts.Length; ++i)
				{
					string[] ev = parts[i].Split('@');
					state.events.Add(new KeyValuePair<float, string>(float.Parse(ev[1], CultureInfo.InvariantCulture), ev[0]));
				}
				controller.states.Add(state);
			}
			return controller;
		}
	}

	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
		public bool loop { get; internal set; }
		public float normalizedTime { get; internal set; }
	}

	public class Animator : Behaviour
	{
		private RuntimeAnimatorController _controller;
		public AnimatorUpdateMode updateMode;

		[NonSerialized] private RuntimeAnimatorController.State _state;
		[NonSerialized] private float _time;
		[NonSerialized] private bool _fresh;
		[NonSerialized] private int _version;
		[NonSerialized] private bool _live;

		/// <summary>
		/// Setting it replaces the states and starts the first one.
		/// </summary>
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return _controller; }
			set { _controller = value; ResetToDefault(); }
		}

		private void ResetToDefault()
		{
			_state = _controller != null && _controller.states.Count > 0 ? _controller.states[0] : null;
			_time = 0;
			_fresh = true;
			_version++;
		}

		internal override void Sync(bool live)
		{
			// An object that becomes active starts again from the default state, as in Unity.
			if (live && !_live) ResetToDefault();
			_live = live;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			RuntimeAnimatorController.State state = _controller == null ? null : _controller.Find(stateName);
			if (state == null)
			{
				Debug.LogWarning(string.Format("Animator.Play: state '{0}' could not be found on {1}", stateName, name));
				return;
			}
			_state = state;
			_time = float.IsInfinity(normalizedTime) ? 0 : normalizedTime * state.length;
			_fresh = true;
			_version++;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (_state == null) return new AnimatorStateInfo();
			return new AnimatorStateInfo
			{
				length = _state.length,
				loop = _state.loop,
				normalizedTime = _state.length > 0 ? _time / _state.length : 0,
			};
		}

		/// <summary>
		/// Moves the state on by one frame and sends each event passed to the object's scripts.
		/// </summary>
		internal void Advance()
		{
			if (_state == null) return;
			float dt = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			RuntimeAnimatorController.State state = _state;
			float t0 = _time, t1 = _time + dt;
			bool fresh = _fresh;
			int version = _version;
			_time = t1;
			_fresh = false;
			if (state.events.Count == 0) return;
			int lastCycle = state.loop && state.length > 0 ? (int)Math.Floor(t1 / state.length) : 0;
			int firstCycle = state.loop && state.length > 0 ? (int)Math.Floor(t0 / state.length) : 0;
			for (int c = firstCycle; c <= lastCycle; ++c)
			{
				foreach (KeyValuePair<float, string> ev in state.events.ToArray())
				{
					float at = c * state.length + ev.Key;
					if ((at > t0 || (fresh && at >= t0)) && at <= t1)
					{
						gameObject.SendMessage(ev.Value);
						if (_version != version || !gameObject.activeInHierarchy || _destroyed) return;
					}
				}
			}
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>
	/// Records what plays: the clip started with Play, and each one-shot with its volume.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		[NonSerialized] private bool _playing;
		[NonSerialized] public List<string> playedOneShots = new List<string>();

		/// <summary>
		/// Play never ends on its own here, so isPlaying stays true until Stop even for a clip that
		/// does not loop, unlike Unity, where it turns false when such a clip finishes.
		/// </summary>
		public bool isPlaying { get { return _playing && clip != null; } }

		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
		public void PlayOneShot(AudioClip clip_, float volumeScale) { playedOneShots.Add(clip_.name); }
	}

	public class ParticleSystem : Component
	{
		private float _startLifetime = 1f;
		private Color _startColor = Color.white;
		private float _startRotation;
		private float _duration = 1f;
		private bool _loop = true;
		private bool _emission = true;

		[NonSerialized] private bool _playing;
		[NonSerialized] private float _time;
		[NonSerialized] private bool _live;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		/// <summary>
		/// True from Play (or enable) until a non-looping system's duration has passed.
		/// </summary>
		public bool isPlaying { get { return _playing; } }

		/// <summary>
		/// Plays on enable, as a system with Play On Awake does.
		/// </summary>
		internal override void Sync(bool live)
		{
			if (live && !_live) { _playing = true; _time = 0; }
			if (!live) _playing = false;
			_live = live;
		}

		internal void Advance()
		{
			if (!_playing) return;
			_time += Time.deltaTime;
			if (!_loop && _time >= _duration) _playing = false;
		}

		public struct MainModule
		{
			private readonly ParticleSystem _system;
			internal MainModule(ParticleSystem system) { _system = system; }

			public MinMaxCurve startLifetime { get { return new MinMaxCurve(_system._startLifetime); } set { _system._startLifetime = value.constant; } }
			public MinMaxGradient startColor { get { return new MinMaxGradient(_system._startColor); } set { _system._startColor = value.color; } }
			public MinMaxCurve startRotation { get { return new MinMaxCurve(_system._startRotation); } set { _system._startRotation = value.constant; } }
			public float duration { get { return _system._duration; } set { _system._duration = value; } }
			public bool loop { get { return _system._loop; } set { _system._loop = value; } }
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem _system;
			internal EmissionModule(ParticleSystem system) { _system = system; }

			public bool enabled { get { return _system._emission; } set { _system._emission = value; } }
		}

		public struct MinMaxCurve
		{
			public float constant { get; set; }
			public MinMaxCurve(float constant_) { constant = constant_; }
			public static implicit operator MinMaxCurve(float constant_) { return new MinMaxCurve(constant_); }
		}

		public struct MinMaxGradient
		{
			public Color color { get; set; }
			public MinMaxGradient(Color color_) { color = color_; }
		}
	}

	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { name = source == null ? string.Empty : source.name; }
	}

	public class Renderer : Component
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material material = new Material();
		public bool receiveShadows = true;
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		/// <summary>
		/// There are always three slots and no positionCount to change them, unlike Unity, where a
		/// new LineRenderer starts with two positions.
		/// </summary>
		public Vector3[] positions = new Vector3[3];

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Font : Object { }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextAlignment { Left, Center, Right }

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public float characterSize = 1f;
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public bool richText = true;
		public float tabSize = 4f;
		public float lineSpacing = 1f;
		public float offsetZ;
	}
}
