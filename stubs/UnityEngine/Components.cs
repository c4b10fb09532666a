// Stand-in for the Unity engine, not the engine: blank assets, animation and audio state, cameras,
// renderers and the GUI elements. Nothing is drawn or heard; state advances with time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Animation and audio components move their clip times forward in Tick. GUI elements work out
	/// their screen rectangles from the transform's position and scale, measured against the Screen
	/// size, and use them for hit tests and descriptions.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Texture : Object
	{
		/// <summary>
		/// Every texture reports 64 x 64 here, while Unity gives the image's own size.
		/// </summary>
		public int width = 64;
		public int height = 64;

		public Texture(string name) { this.name = name; }
	}

	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public class Shader : Object
	{
		private Shader(string name) { this.name = name; }

		public static Shader Find(string name)
		{
			// Any name gives a new shader here, while Unity returns null for a shader it cannot
			// find.
			return new Shader(name);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		public Vector2 mainTextureOffset;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader == null ? "Material" : shader.name;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			// The property name is ignored and the main texture offset is always set, while Unity
			// sets the offset of the named texture property.
			mainTextureOffset = offset;
		}
	}

	public class AudioClip : Object
	{
		public float length;
		public int frequency = 44100;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;

		public AnimationClip(string name, float length, WrapMode wrapMode)
		{
			this.name = name;
			this.length = length;
			this.wrapMode = wrapMode;
		}
	}

	public class AnimationState : TrackedReference
	{
		internal AnimationClip clip;
		public string name;
		public bool enabled;
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> states = new List<AnimationState>();
		public bool playAutomatically = true;
		public AnimationClip clip;

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
			if (this.clip == null) this.clip = clip;
		}

		internal override void OnCloned(Component source)
		{
			states = new List<AnimationState>();
			foreach (AnimationState s in ((Animation)source).states)
				states.Add(new AnimationState { clip = s.clip, name = s.name, wrapMode = s.wrapMode, speed = s.speed });
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in states) if (s.name == name) return s;
				return null;
			}
		}

		public int GetClipCount() { return states.Count; }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states) if (s.enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		/// <summary>Plays the clip and stops the others; a clip already playing goes on without rewinding.</summary>
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			if (target == null) return false;
			foreach (AnimationState s in states)
				if (s != target) { s.enabled = false; s.time = 0f; }
			target.enabled = true;
			return true;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public void CrossFade(string animation)
		{
			// This switches to the clip at once with no blending, while Unity fades it in over a
			// fade length.
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; }
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) { s.enabled = false; s.time = 0f; }
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		internal override void Tick(float deltaTime)
		{
			if (playAutomatically && clip != null && !startedOnce) Play(clip.name);
			startedOnce = true;
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += deltaTime * s.speed;
				if (s.length <= 0f) continue;
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) continue;
				if (s.wrapMode == WrapMode.ClampForever) continue;
				if (s.time >= s.length || s.time < 0f) { s.enabled = false; s.time = 0f; }
			}
		}

		private bool startedOnce;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float maxDistance = 500f;
		public bool loop;
		public float time;
		private bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = clip != null;
			time = 0f;
		}

		public void Play(ulong delay)
		{
			// The delay is ignored and the clip starts at once, while Unity waits that many
			// samples before playing.
			Play();
		}

		public void Pause()
		{
			playing = false;
		}

		public void Stop()
		{
			playing = false;
			time = 0f;
		}

		internal override void Tick(float deltaTime)
		{
			if (!playing) return;
			time += Time.frameStep;
			if (time < clip.length) return;
			if (loop) time = 0f;
			else Stop();
		}
	}

	public class AudioListener : Behaviour { }

	public class GUILayer : Behaviour { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public RenderingPath renderingPath;

		public float fov
		{
			get { return fieldOfView; }
			set { fieldOfView = value; }
		}

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.ActiveComponents<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float scale = Screen.height / 2f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = local.z == 0f ? 0.0001f : local.z;
			return new Vector3(Screen.width / 2f + local.x / z * scale, Screen.height / 2f + local.y / z * scale, local.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = new Material[0];

		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set
			{
				if (materials.Length == 0) materials = new Material[1];
				materials[0] = value;
			}
		}

		internal override void OnCloned(Component source)
		{
			for (int i = 0; i < materials.Length; i++)
				if (materials[i] != null)
				{
					materials[i] = (Material)Object.Instantiate(materials[i]);
					materials[i].name = ((Renderer)source).materials[i].name;
				}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time;
		public float startWidth;
		public float endWidth;
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public float startSpeed = 1f;
		public float duration = 1f;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class GUIElement : Behaviour
	{
		/// <summary>The element's rectangle on the screen, in pixels from the bottom left.</summary>
		public virtual Rect GetScreenRect()
		{
			return new Rect(transform.position.x * Screen.width, transform.position.y * Screen.height, 0f, 0f);
		}

		public bool HitTest(Vector3 screenPosition)
		{
			return enabled && gameObject.active && GetScreenRect().Contains(screenPosition);
		}

		internal virtual string Describe()
		{
			Rect r = GetScreenRect();
			return string.Format("{0} [{1:0}, {2:0}, {3:0} x {4:0}]", name, r.x, r.y, r.width, r.height);
		}
	}

	public class GUITexture : GUIElement
	{
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;

		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			Vector3 s = transform.localScale;
			return new Rect((p.x - s.x / 2f) * Screen.width + pixelInset.x, (p.y - s.y / 2f) * Screen.height + pixelInset.y,
				s.x * Screen.width + pixelInset.width, s.y * Screen.height + pixelInset.height);
		}

		internal override string Describe()
		{
			return "texture " + base.Describe() + (texture != null ? " " + texture.name : "") + (color.a < 0.01f ? " (clear)" : "");
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Vector2 pixelOffset;
		public Material material;
		public Font font;

		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelOffset.x, p.y * Screen.height + pixelOffset.y, 0f, 0f);
		}

		internal override string Describe()
		{
			Rect r = GetScreenRect();
			return string.Format("text {0} ({1:0}, {2:0}) \"{3}\"", name, r.x, r.y, text);
		}
	}
}
