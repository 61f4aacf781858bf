// Stand-in for Unity's GameObject: components, activity, tags, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's GameObject, keeping components in a list that starts with the Transform and
	/// passing creation, activity changes, new components and missing lookups on placeholder
	/// objects to Host.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components_ = new List<Component>();
		internal bool activeSelf_ = true;
		internal bool placeholder_;
		internal bool asset_;
		internal bool keep_;
		private readonly Transform transform_;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			asset_ = asset;
			transform_ = new Transform();
			transform_.go_ = this;
			components_.Add(transform_);
			if (!asset) Host.AddRoot(this);
		}

		public Transform transform { get { return transform_; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf { get { return activeSelf_; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed_ || asset_ || !activeSelf_) return false;
				Transform p = transform_.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		internal bool InScene
		{
			get { return !asset_ && !destroyed_ && (transform_.parent == null ? true : transform_.parent.gameObject.InScene); }
		}

		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (activeSelf_ == value) return;
			bool before = activeInHierarchy;
			activeSelf_ = value;
			bool after = activeInHierarchy;
			if (before != after) Host.ActiveChanged(this, after);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) { return Host.AddComponent(this, type); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components_) if (type.IsInstanceOfType(c)) return c;
			// On a placeholder object, a component that is not found is made through Host instead
			// of giving null as Unity does.
			return placeholder_ ? Host.AddMissing(this, type) : null;
		}

		public Component GetComponent(string type)
		{
			return components_.FirstOrDefault(c => c.GetType().Name == type);
		}

		public T[] GetComponents<T>() { return components_.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T found = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
			if (found == null && placeholder_) return (T)(object)Host.AddMissing(this, typeof(T));
			return found;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeSelf_) return;
			list.AddRange(go.components_.OfType<T>());
			foreach (Transform child in go.transform_.children_.ToArray()) Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform_; t != null; t = t.parent)
			{
				T c = t.gameObject.components_.OfType<T>().FirstOrDefault();
				if (c != null) return c;
			}
			return placeholder_ ? (T)(object)Host.AddMissing(this, typeof(T)) : default(T);
		}

		public T[] GetComponentsInParent<T>()
		{
			var list = new List<T>();
			for (Transform t = transform_; t != null; t = t.parent) list.AddRange(t.gameObject.components_.OfType<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components_.ToArray())
			{
				if (!(c is MonoBehaviour)) continue;
				MethodInfo m = Host.FindMessage(c.GetType(), methodName, value == null ? 0 : 1);
				if (m == null && value == null) m = Host.FindMessage(c.GetType(), methodName, 1);
				if (m == null) continue;
				received = true;
				object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
				Host.Invoke(c, m, args);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
		{
			// Each object is sent DontRequireReceiver, so a missing receiver is never logged here,
			// while Unity's BroadcastMessage defaults to RequireReceiver.
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform_.children_.ToArray()) child.gameObject.BroadcastMessage(methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string path = name.StartsWith("/") ? name.Substring(1) : name;
			if (!path.Contains("/"))
			{
				return Host.AllObjects().FirstOrDefault(g => g.name == path && g.activeInHierarchy);
			}
			int cut = path.IndexOf('/');
			string head = path.Substring(0, cut);
			foreach (GameObject root in Host.Roots())
			{
				if (root.name != head || !root.activeInHierarchy) continue;
				Transform t = root.transform.Find(path.Substring(cut + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null here, and an empty array below, unlike Unity,
			// which throws.
			return Host.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
