// Stand-in for the Unity engine's built-in components and assets: renderers, text, particles, animation, audio,
// camera and colliders. Nothing is drawn or heard; each keeps the state that the game sets and reads.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public Color color = Color.white;
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0; }
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled = true;
		public Material material { get { return mat ?? (mat = new Material { name = name }); } set { mat = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class LensFlare : Behaviour { }

	public class ParticleSystem : Component
	{
		public float duration = 5;
		public bool isPlaying { get; private set; }
		public void Play() { Play(true); }
		/// <summary>
		/// The children flag is ignored here; in Unity, Play(true) also starts the child particle
		/// systems.
		/// </summary>
		public void Play(bool withChildren) { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationState
	{
		public float length = 1;
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		float endTime = -1;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState();
				return s;
			}
		}

		public bool isPlaying { get { return Time.time < endTime; } }
		public bool Play() { return Play("Default"); }
		public bool Play(string animation)
		{
			endTime = Time.time + this[animation].length;
			return true;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1;
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float startTime;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool isPlaying { get { return playing && (loop || clip == null || Time.time - startTime < clip.length); } }

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).CompareTag("MainCamera")); }
		}

		/// <summary>
		/// Returns the point unchanged, unlike Unity, which projects it through the camera into
		/// world space.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>
		/// Ignores rotation and leaves center unscaled, unlike Unity, whose bounds enclose the
		/// rotated and scaled box.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.position + center, Vector3.Scale(size, transform.lossyScale)); } }
	}
}
