// Stand-in for Unity 4's components: orthographic cameras, renderers and materials, sprites,
// text, light, UI image, audio (a clock that advances timeSamples; no sound is made), animator,
// animation and particle systems. Values are held; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float depth;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main { get { GameObject g = GameObject.FindWithTag("MainCamera"); return g ? g.GetComponent<Camera>() : null; } }
		internal static IEnumerable<Camera> Sorted() { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderByDescending(c => c.depth); }

		Rect Pixels { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { Rect p = Pixels; return p.height == 0 ? 1 : p.width / p.height; } }

		/// <summary>
		/// Only the position counts and the projection is always orthographic, while Unity also
		/// applies the camera's rotation and, with orthographic off, a perspective projection.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - c.y) / (2 * orthographicSize) + 0.5f, w.z - c.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect p = Pixels; return new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect p = Pixels; return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Color color = Color.white;
		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0; }
		public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
		public Vector2 GetTextureOffset(string property) { Vector2 v; return offsets.TryGetValue(property, out v) ? v : Vector2.zero; }
	}

	public class Renderer : Component
	{
		Material mMaterial;
		public bool enabled = true;
		public Material sharedMaterial;
		public string sortingLayerName = "Default";
		public int sortingLayerID;
		public int sortingOrder;
		// The first access gives the renderer a material of its own, as Unity does.
		public Material material
		{
			// Only the color is carried over, whereas Unity's copy keeps all of the shared
			// material's values.
			get { if (mMaterial == null) { mMaterial = new Material { color = sharedMaterial != null ? sharedMaterial.color : Color.white }; } return mMaterial; }
			set { mMaterial = value; }
		}
		/// <summary>
		/// No camera is checked, whereas Unity's isVisible is true only while some camera renders
		/// the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && go.activeInHierarchy; } }
	}

	/// <summary>A blank placeholder: only its name tells which art it stands for.</summary>
	public class Sprite : Object { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public sealed class AudioClip : Object
	{
		public int frequency { get; private set; }
		public int samples { get; private set; }
		public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }
		/// <summary>
		/// The channels and stream arguments are dropped, while Unity keeps the channel count on
		/// the clip.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		static readonly List<AudioSource> sources = new List<AudioSource>();
		float position;
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool mute;
		public bool isPlaying { get; private set; }
		public int timeSamples
		{
			get { return (int)position; }
			set { position = value; }
		}

		public void Play() { isPlaying = clip != null; if (!sources.Contains(this)) { sources.Add(this); } }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; position = 0; }
		/// <summary>A one-shot plays over the source without touching its clock; the host hears of it.</summary>
		public void PlayOneShot(AudioClip shot) { if (shot != null) { Host.OneShots.Add(shot.name); } }

		internal static void Advance(float dt)
		{
			sources.RemoveAll(s => s.destroyed);
			foreach (AudioSource s in sources) {
				if (!s.isPlaying || !s.go.activeInHierarchy) { continue; }
				s.position += s.clip.frequency * dt;
				if (s.position >= s.clip.samples) {
					if (s.loop && s.clip.samples > 0) { s.position %= s.clip.samples; } else { s.Stop(); }
				}
			}
		}
	}

	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	/// <summary>No controller assets: triggers are recorded and Play sets the current state.</summary>
	public sealed class Animator : Behaviour
	{
		[SerializeField] string state = "";
		public readonly List<string> triggers = new List<string>();
		public float speed = 1f;
		public void SetTrigger(string name) { triggers.Add(name); }
		/// <summary>
		/// The layer and normalizedTime are ignored, while Unity starts the state at that
		/// normalized time on that layer.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }
	}

	public sealed class AnimationState
	{
		public string name;
		public float speed = 1f;
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public bool isPlaying { get; private set; }
		/// <summary>
		/// This always returns true, though Unity returns false when there is no default clip to
		/// play.
		/// </summary>
		public bool Play() { isPlaying = true; return true; }
		public void Stop() { isPlaying = false; }
		public AnimationState PlayQueued(string animation) { isPlaying = true; AnimationState s = new AnimationState { name = animation }; states.Add(s); return s; }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}

	public sealed class ParticleSystem : Component
	{
		Particle[] particles = new Particle[0];
		public bool enableEmission = true;
		public float startLifetime = 1f;
		public float duration = 1f;
		public float playbackSpeed = 1f;
		public float time;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public int particleCount { get { return particles.Length; } }

		public struct Particle
		{
			public Vector3 position, velocity;
			public float rotation, lifetime, startLifetime;
		}

		public void Play() { Play(true); }
		/// <summary>
		/// No particles are emitted, so particleCount changes only through SetParticles, unlike
		/// Unity, where a playing system spawns them.
		/// </summary>
		public void Play(bool withChildren) { isPlaying = true; isPaused = false; Children(withChildren, p => p.Play(false)); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { isPaused = true; isPlaying = false; Children(withChildren, p => p.Pause(false)); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; isPaused = false; time = 0; Children(withChildren, p => p.Stop(false)); }
		void Children(bool withChildren, Action<ParticleSystem> act)
		{
			if (!withChildren) { return; }
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) { if (p != this) { act(p); } }
		}
		public int GetParticles(Particle[] into)
		{
			int n = Math.Min(into.Length, particles.Length);
			Array.Copy(particles, into, n);
			return n;
		}
		public void SetParticles(Particle[] from, int size) { particles = from.Take(size).ToArray(); }
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Color color = Color.white;
		public Sprite sprite;
	}
}
