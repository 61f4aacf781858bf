// Stand-in for Unity's UnityEngine.Object: names, the null test after Destroy, Instantiate and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's Object, where a destroyed object compares equal to null and instance ids
	/// count up from one.
	/// </summary>
	public class Object
	{
		private static int nextId_ = 1;
		private int id_ = nextId_++;
		private string name_ = string.Empty;
		internal bool destroyed_;

		public virtual string name { get { return name_; } set { name_ = value; } }

		public int GetInstanceID() { return id_; }

		internal Object ShallowCopy()
		{
			var o = (Object)MemberwiseClone();
			o.id_ = nextId_++;
			return o;
		}

		public static implicit operator bool(Object o) { return !IsNull(o); }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed_; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && IsNull(this)); }

		public override int GetHashCode() { return id_; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Host.Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { Host.Destroy(obj, t); }

		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// For a child object this marks its root, while Unity applies DontDestroyOnLoad only
			// to root objects and warns otherwise.
			if (go != null) go.transform.root.gameObject.keep_ = true;
		}

		public static Object Instantiate(Object original) { return Host.Clone(original, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Host.Clone(original, null);
			Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return clone;
		}

		public static Object Instantiate(Object original, Transform parent) { return Host.Clone(original, parent); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Host.Clone(original, parent); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Host.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components_)
				{
					if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
				}
			}
			return found.ToArray();
		}
	}
}
