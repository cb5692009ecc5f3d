// Stand-in for the Unity engine: camera, colliders, rendering, sound, animation and particles.
// Nothing is drawn or simulated; a played sound is a log line.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// Returns the first Camera found on any active object, whatever its tag or enabled state.
		/// Unity's Camera.main returns only an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get {
				Object[] cameras = FindObjectsOfType(typeof(Camera));
				return cameras.Length > 0 ? (Camera)cameras[0] : null;
			}
		}

		/// <summary>
		/// Always builds an orthographic ray from orthographicSize, so every pixel gets the same
		/// direction. Unity also handles perspective cameras, whose rays fan out from the camera
		/// position.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 point)
		{
			Quaternion q = transform.rotation;
			Vector3 offset = q * new Vector3((point.x / Screen.width * 2f - 1f) * orthographicSize * aspect, (point.y / Screen.height * 2f - 1f) * orthographicSize, 0f);
			return new Ray(transform.position + offset, q * new Vector3(0f, 0f, 1f));
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
			return new Vector3((local.x / (orthographicSize * aspect) + 1f) / 2f * Screen.width, (local.y / orthographicSize + 1f) / 2f * Screen.height, local.z);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
	}

	public class PhysicMaterial : Object { }

	public static class Physics
	{
		/// <summary>
		/// An empty body: nothing records the pair. In Unity the two colliders stop colliding with
		/// each other afterwards.
		/// </summary>
		public static void IgnoreCollision(Collider a, Collider b) { }
	}

	public abstract class Collider : Component
	{
		public PhysicMaterial material;
		public Vector3 center;

		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float enter = Enter(ray);
			if (enter < 0f || enter > distance) return false;
			hit.distance = enter;
			hit.point = ray.origin + ray.direction * enter;
			return true;
		}

		/// <summary>
		/// Distance along the ray to the collider, or -1 when it misses.
		/// </summary>
		protected abstract float Enter(Ray ray);
		protected Vector3 WorldCenter { get { return transform.position + Vector3.Scale(transform.lossyScale, center); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		/// <summary>
		/// Tests a box aligned with the world axes, sized by lossyScale, and ignores the
		/// transform's rotation. A Unity BoxCollider turns with its transform.
		/// </summary>
		protected override float Enter(Ray ray)
		{
			Vector3 c = WorldCenter, half = Vector3.Scale(transform.lossyScale, size) / 2f;
			float near = float.MinValue, far = float.MaxValue;
			float[] o = { ray.origin.x - c.x, ray.origin.y - c.y, ray.origin.z - c.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] h = { Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z) };
			for (int i = 0; i < 3; i++) {
				if (Mathf.Abs(d[i]) < 1e-6f) {
					if (Mathf.Abs(o[i]) > h[i]) return -1f;
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			return near <= far && far >= 0f ? Mathf.Max(near, 0f) : -1f;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		protected override float Enter(Ray ray)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			Vector3 toCenter = WorldCenter - ray.origin;
			float along = Vector3.Dot(toCenter, ray.direction);
			float offSquared = Vector3.Dot(toCenter, toCenter) - along * along;
			if (offSquared > r * r) return -1f;
			float t = along - Mathf.Sqrt(r * r - offSquared);
			return t >= 0f ? t : along >= 0f ? 0f : -1f;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
		public void SetColor(string property, Color c) { colors[property] = c; }
		public void SetFloat(string property, float f) { floats[property] = f; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		bool instanced;

		/// <summary>
		/// A copy of the shared material for this renderer alone, made on first use.
		/// </summary>
		public Material material
		{
			get {
				if (!instanced) {
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					instanced = true;
				}
				return sharedMaterial;
			}
			set {
				sharedMaterial = value;
				instanced = false;
			}
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class Texture2D : Object { }

	public class AudioClip : Object
	{
		public float length;
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float minDistance = 1f, maxDistance = 500f;

		public void Play() { PlayOneShot(clip); }

		public void PlayOneShot(AudioClip oneShot)
		{
			Debug.Log("sound: " + (oneShot == null ? "none" : oneShot.name) + " at volume " + (volume * AudioListener.volume).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	public enum WrapMode { Default, Once, Loop }

	public class AnimationState
	{
		public WrapMode wrapMode;
		public float speed = 1f;
		internal int endFrame = -1;
	}

	/// <summary>
	/// Each state plays for one frame.
	/// </summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get {
				AnimationState state;
				if (!states.TryGetValue(name, out state)) states[name] = state = new AnimationState();
				return state;
			}
		}

		public bool Play(string name) { this[name].endFrame = Engine.frame + 1; return true; }
		public void CrossFade(string name) { Play(name); }
		public bool IsPlaying(string name) { return Engine.frame < this[name].endFrame; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEmission;
		public float minEnergy;
		List<float> lives = new List<float>();
		internal bool hadParticles;
		bool firstFrame = true;

		public int particleCount { get { return lives.Count; } }

		/// <summary>
		/// Only the energy is kept, as a countdown in lives; position, velocity, size and color are
		/// ignored. Unity's emitter gives the particle all of them.
		/// </summary>
		public void Emit(Vector3 position, Vector3 velocity, float size, float energy, Color color)
		{
			lives.Add(energy);
			hadParticles = true;
		}

		void Update()
		{
			for (int i = lives.Count - 1; i >= 0; i--) {
				lives[i] -= Time.deltaTime;
				if (lives[i] <= 0f) lives.RemoveAt(i);
			}
			if (firstFrame && emit)
				for (int i = 0; i < (int)minEmission; i++) Emit(transform.position, Vector3.zero, 1f, minEnergy, Color.white);
			firstFrame = false;
		}
	}

	public class ParticleAnimator : Component
	{
		public bool autodestruct;
		public Color[] colorAnimation;

		void LateUpdate()
		{
			ParticleEmitter emitter = GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
			if (autodestruct && emitter != null && emitter.hadParticles && emitter.particleCount == 0) Destroy(gameObject);
		}
	}
}
