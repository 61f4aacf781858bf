// Stand-in for Unity's built-in components and devices: renderers, colliders, Rigidbody2D, Physics2D (a point hits the
// box collider whose rectangle holds it), Animator (keeps its parameters; nothing is animated), AudioSource (logs what
// it plays; nothing is heard), Camera, Screen and Input (no device: nothing is pressed or touched).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		/// <summary>The first enabled box collider, on an active object of a layer in the mask, whose rectangle holds the
		/// origin (the ray is a point: direction and distance do not matter).</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			foreach (GameObject go in Host.AllObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				Vector3 scale = go.transform.lossyScale, position = go.transform.position;
				foreach (BoxCollider2D box in go.GetComponents<BoxCollider2D>())
				{
					// Rotation is ignored, so the box is always axis-aligned, unlike Unity's
					// collider, which turns with its object.
					if (box.enabled
						&& System.Math.Abs(origin.x - position.x - box.offset.x * scale.x) <= box.size.x * System.Math.Abs(scale.x) / 2f
						&& System.Math.Abs(origin.y - position.y - box.offset.y * scale.y) <= box.size.y * System.Math.Abs(scale.y) / 2f)
					{
						return new RaycastHit2D { collider = box };
					}
				}
			}
			return new RaycastHit2D();
		}
	}

	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public RigidbodyConstraints2D constraints { get; set; }
		public Vector2 velocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		/// <summary>
		/// Both add force straight to velocity, ignoring mass, mode and time step; in Unity Force
		/// acts over the physics step and Impulse is divided by mass.
		/// </summary>
		public void AddForce(Vector2 force) { velocity += force; }
		public void AddForce(Vector2 force, ForceMode2D mode) { velocity += force; }
	}

	public struct AnimatorStateInfo
	{
		internal int hash_;
		public float normalizedTime { get; internal set; }
		public int shortNameHash { get { return hash_; } }
		public int fullPathHash { get { return hash_; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == hash_; }
	}

	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, object> values_ = new Dictionary<string, object>();
		private int state_;
		private float stateStart_;

		public float speed { get; set; } = 1f;
		public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];

		/// <summary>
		/// This is string.GetHashCode, so hashes do not match the ones Unity computes for the same
		/// names.
		/// </summary>
		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		public void SetBool(string name, bool value) { values_[name] = value; }
		public bool GetBool(string name) { return values_.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetInteger(string name, int value) { values_[name] = value; }
		public int GetInteger(string name) { return values_.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { values_[name] = value; }
		public float GetFloat(string name) { return values_.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		/// <summary>
		/// The trigger stays set until ResetTrigger; Unity's clears itself once a transition uses
		/// it.
		/// </summary>
		public void SetTrigger(string name) { values_[name] = true; }
		public void ResetTrigger(string name) { values_.Remove(name); }
		public void Play(string state) { Play(StringToHash(state), 0, 0f); }
		public void Play(string state, int layer, float normalizedTime) { Play(StringToHash(state), layer, normalizedTime); }
		public void Play(int hash, int layer, float normalizedTime) { state_ = hash; stateStart_ = Time.time - normalizedTime; }

		/// <summary>A state lasts one second of simulated time.</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { hash_ = state_, normalizedTime = (Time.time - stateStart_) * speed };
		}
	}

	public class AudioSource : Behaviour
	{
		private bool playing_;
		private float start_;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		/// <summary>From Play until Stop, or until the clip's length has passed when it does not loop.</summary>
		public bool isPlaying { get { return playing_ && (loop || Time.time <= start_ + (clip == null ? 0f : clip.length)); } }

		public void Play()
		{
			playing_ = true;
			start_ = Time.time;
			Debug.Log("AudioSource " + name + ": play " + (clip == null ? "(no clip)" : clip.name) + " at volume " + volume);
		}

		public void Stop() { playing_ = false; }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				// Any camera is taken, and one is created when none exists; Unity's main is the
				// camera tagged MainCamera, or null.
				Camera c = FindObjectOfType<Camera>();
				return c != null ? c : new GameObject("Main Camera").AddComponent<Camera>();
			}
		}

		public float orthographicSize { get; set; } = 1f;

		/// <summary>Screen pixels to world units: the centre of the screen is the origin, the height is 2 units.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = Screen.height / 2f;
			return new Vector3((p.x - Screen.width / 2f) / unit, (p.y - Screen.height / 2f) / unit, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float unit = Screen.height / 2f;
			return new Vector3(p.x * unit + Screen.width / 2f, p.y * unit + Screen.height / 2f, p.z);
		}
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { None, Escape, Return, Space }

	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { return new Touch(); }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public struct LayerMask
	{
		/// <summary>
		/// Any other name gives 0 here, while Unity returns -1 for an unknown layer.
		/// </summary>
		public static int NameToLayer(string name) { return name == "UI" ? 5 : name == "Map" ? 8 : 0; }
	}
}
