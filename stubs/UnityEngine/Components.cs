// Stand-in for the Unity 3.x engine: the visual and audio parts (renderers, materials, textures, text, audio, animation, particles, gizmos), which only hold their values;
// animation clips play in game time and send their events.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Host-made assets: new Material("Name"), new Material(other).</summary>
	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material(string name) { this.name = name; }
		public Material(Material source) {
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			colors = new Dictionary<string, Color>(source.colors);
		}
		/// <summary>"_Color" is the main color.</summary>
		public void SetColor(string propertyName, Color value) {
			if (propertyName == "_Color") color = value; else colors[propertyName] = value;
		}
		public Color GetColor(string propertyName) =>
			propertyName == "_Color" ? color : colors.TryGetValue(propertyName, out Color c) ? c : new Color(0, 0, 0, 0);
	}

	public class Texture : Object { }

	public class Texture2D : Texture {
		readonly Color[] pixels;
		readonly int width;
		public Texture2D(int width, int height) { this.width = width; pixels = new Color[width * height]; }
		public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
		public void Apply() { }
	}

	/// <summary>Host-made: new TextAsset("name", "text").</summary>
	public class TextAsset : Object {
		public string text;
		public TextAsset(string name, string text) { this.name = name; this.text = text; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		[SerializeField] internal Material _material;
		bool instanced;
		/// <summary>Like Unity: the first get makes this renderer its own copy of the shared material.</summary>
		public Material material {
			get {
				if (!instanced) { _material = _material is null ? new Material("Default") : new Material(_material); instanced = true; }
				return _material;
			}
			set { _material = value; instanced = true; }
		}
		public Material sharedMaterial { get => _material; set { _material = value; instanced = false; } }
		/// <summary>The world box of a unit mesh under the transform.</summary>
		public Bounds bounds => BoxCollider.WorldBox(transform, Vector3.zero, Vector3.one);
	}

	public class MeshRenderer : Renderer { }

	/// <summary>Keeps its text for the screen command.</summary>
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component {
		public string text = "";
	}

	/// <summary>Host-made: new AudioClip("name", seconds).</summary>
	public class AudioClip : Object {
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	/// <summary>No sound: Play marks the clip as playing for its length (or until Stop when looping).</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1f, pitch = 1f, time, minDistance = 1f;
		double playedAt = double.NaN;
		public void Play() => playedAt = Engine.time;
		public void Play(ulong delay) => Play();
	}

	public class AudioListener : Behaviour {
		public static float volume = 1f;
		public static bool pause;
	}

	/// <summary>Host-made: new AnimationClip("name", seconds), its events added with AddEvent.</summary>
	public class AnimationClip : Object {
		public float length;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public void AddEvent(AnimationEvent evt) => events.Add(evt);
	}

	/// <summary>A function called at a time in a clip.</summary>
	public class AnimationEvent {
		public string functionName;
		public float time;
	}

	/// <summary>No pose is animated: a clip plays for its length in game time (Engine.Frame advances it), one at a time,
	/// sending its events to the object's behaviours. AddClip also makes the first clip the default `clip` when none is set, for the host.</summary>
	public class Animation : Behaviour {
		public AnimationClip clip;
		[SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
		AnimationClip playing;
		float at;
		readonly Queue<AnimationClip> queued = new Queue<AnimationClip>();
		public void AddClip(AnimationClip clip, string newName) {
			clips.Add(clip.name == newName ? clip : new AnimationClip(newName, clip.length));
			this.clip ??= clip;
		}
		/// <summary>Stops the others and plays the clip from its start; false when no clip of that name is held.</summary>
		public bool Play(string animation) {
			Stop();
			playing = clips.Find(c => c.name == animation);
			return !(playing is null);
		}
		/// <summary>Plays the clip when the others end.</summary>
		public void PlayQueued(string animation) {
			if (playing is null) Play(animation); else queued.Enqueue(clips.Find(c => c.name == animation));
		}
		/// <summary>Stops all and rewinds.</summary>
		public void Stop() { playing = null; queued.Clear(); at = 0; }
		public void Rewind() => at = 0;
		/// <summary>dt seconds of the playing clip pass: the events in them are sent (at its end, those at its length too)
		/// and at its end the next queued clip takes the time left.</summary>
		internal void Advance(float dt) {
			float from = at;
			at += dt;
			while (!(playing is null)) {
				AnimationClip c = playing;
				bool ends = at >= c.length;
				foreach (AnimationEvent e in c.events.ToArray())
					if (playing == c && e.time >= from && (e.time < at || ends)) SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
				if (!ends || playing != c) return;
				at -= c.length;
				from = 0;
				playing = queued.Count > 0 ? queued.Dequeue() : null;
			}
		}
	}

	public class ParticleEmitter : Component {
		public bool emit = true;
	}

	public class ParticleSystem : Component { }

	public class Rigidbody : Component { }

	/// <summary>Editor drawing: no-ops.</summary>
	public static class Gizmos {
		public static Color color;
		public static Matrix4x4 matrix;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}
}
