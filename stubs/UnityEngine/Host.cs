// Stand-in for the Unity player loop: the scene's objects, lifecycle messages by reflection, coroutines over
// simulated time, Destroy at the end of the frame, Instantiate, scene loading, and placeholders for the scene
// and prefab data that is not in the tree. Not part of Unity's API: the Player and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		private static readonly List<GameObject> roots_ = new List<GameObject>();
		private static readonly List<Coroutine> coroutines_ = new List<Coroutine>();
		private static readonly List<Object> destroyQueue_ = new List<Object>();
		private static readonly List<KeyValuePair<Object, float>> destroyLater_ = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, MethodInfo> messages_ = new Dictionary<string, MethodInfo>();
		private static readonly Stack<Component> filling_ = new Stack<Component>();
		private static string pendingScene_;
		private static bool endOfFrame_;

		/// <summary>Scene scripts that do not follow the Cmp&lt;name&gt; / Cmp&lt;name&gt;Main rule, by scene name.</summary>
		public static readonly Dictionary<string, Type> SceneScripts = new Dictionary<string, Type>();

		/// <summary>What a scene's data would set on its script before Awake, by scene name (tests use it).</summary>
		public static readonly Dictionary<string, Action<MonoBehaviour>> SceneData = new Dictionary<string, Action<MonoBehaviour>>();

		/// <summary>Assemblies searched for scene scripts and for the Player's <c>call</c>.</summary>
		public static readonly List<Assembly> Assemblies = new List<Assembly>();

		/// <summary>Every exception a message, coroutine or Invoke threw, as Unity logs them.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		public static MonoBehaviour SceneScript { get; private set; }

		internal static IEnumerable<GameObject> Roots() { return roots_.ToArray(); }

		internal static void AddRoot(GameObject go) { if (!roots_.Contains(go)) roots_.Add(go); }

		internal static void RemoveRoot(GameObject go) { roots_.Remove(go); }

		public static IEnumerable<GameObject> AllObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject root in roots_.ToArray()) Walk(root, list);
			return list;
		}

		private static void Walk(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children_.ToArray()) Walk(child.gameObject, list);
		}

		// ---------- frames ----------

		/// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, Invoke, end of frame, Destroy, scene load.</summary>
		public static void Step()
		{
			Time.Advance();
			for (int guard = 0; guard < 10; guard++)
			{
				var unstarted = Live().Where(b => !b.started_).ToList();
				if (unstarted.Count == 0) break;
				foreach (Behaviour b in unstarted)
				{
					if (b.started_ || !b.live_) continue;
					b.started_ = true;
					object r = Call(b, "Start");
					if (r is IEnumerator e) StartCoroutine((MonoBehaviour)b, e);
				}
			}
			// Only Start, Update and LateUpdate are sent each frame. Unity also sends FixedUpdate
			// and OnGUI, which nothing in this loop calls.
			foreach (Behaviour b in Live().Where(b => b.started_).ToList()) if (b.live_) Call(b, "Update");
			RunCoroutines();
			foreach (Behaviour b in Live().Where(b => b.started_).ToList()) if (b.live_) Call(b, "LateUpdate");
			RunInvokes();
			endOfFrame_ = true;
			RunCoroutines();
			endOfFrame_ = false;
			// Objects are destroyed here, after the end-of-frame coroutines have run. Unity
			// destroys them before rendering, so an end-of-frame coroutine there no longer sees an
			// object destroyed in Update.
			foreach (var p in destroyLater_.Where(p => p.Value <= Time.time).ToList())
			{
				destroyLater_.Remove(p);
				destroyQueue_.Add(p.Key);
			}
			while (destroyQueue_.Count > 0)
			{
				Object o = destroyQueue_[0];
				destroyQueue_.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingScene_ != null)
			{
				string scene = pendingScene_;
				pendingScene_ = null;
				LoadSceneNow(scene);
			}
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds * 60f);
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Runs frames until the condition holds or the time is up; says whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, float seconds = 30f)
		{
			int frames = Mathf.RoundToInt(seconds * 60f);
			for (int i = 0; i < frames; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		private static IEnumerable<Behaviour> Live()
		{
			foreach (GameObject go in AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components_.ToArray()) if (c is Behaviour b && b.live_) yield return b;
			}
		}

		/// <summary>Destroys every object, stops every coroutine and resets time and saved values (between tests).</summary>
		public static void Reset()
		{
			foreach (GameObject root in roots_.ToArray()) DestroyNow(root);
			roots_.Clear();
			coroutines_.Clear();
			destroyQueue_.Clear();
			destroyLater_.Clear();
			pendingScene_ = null;
			SceneScript = null;
			SceneData.Clear();
			Errors.Clear();
			Time.Reset();
			PlayerPrefs.DeleteAll();
			Resources.ClearCache();
			AssetBundle.Missing.Clear();
			Random.InitState(1);
			Application.loadedLevelName = string.Empty;
		}

		// ---------- components and lifecycle ----------

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.go_ = go;
			go.components_.Add(c);
			if (go.placeholder_) Fill(c);
			if (c is Behaviour b && go.activeInHierarchy) Wake(b);
			return c;
		}

		internal static Component AddMissing(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
			if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
			return AddComponent(go, type);
		}

		private static void Wake(Behaviour b)
		{
			if (!b.awoken_)
			{
				b.awoken_ = true;
				Call(b, "Awake");
			}
			Refresh(b);
		}

		internal static void Refresh(Behaviour b)
		{
			if (b.destroyed_ || !b.awoken_) return;
			bool live = b.enabled && b.gameObject.activeInHierarchy;
			if (live == b.live_) return;
			b.live_ = live;
			Call(b, live ? "OnEnable" : "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			var list = new List<GameObject>();
			Walk(go, list);
			foreach (GameObject g in list)
			{
				if (g.activeInHierarchy != active) continue;
				foreach (Component c in g.components_.ToArray())
				{
					if (!(c is Behaviour b)) continue;
					if (active) Wake(b);
					else
					{
						Refresh(b);
						if (b is MonoBehaviour m) foreach (Coroutine co in m.coroutines_) co.done_ = true;
					}
				}
			}
		}

		internal static MethodInfo FindMessage(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			if (messages_.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
				if (found != null) break;
			}
			messages_[key] = found;
			return found;
		}

		private static object Call(Component c, string message)
		{
			MethodInfo m = FindMessage(c.GetType(), message, 0);
			return m == null ? null : Invoke(c, m, null);
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		// ---------- destroy ----------

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t > 0f) destroyLater_.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!destroyQueue_.Contains(obj)) destroyQueue_.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed_) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children_.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components_.ToArray()) DestroyComponent(c);
				go.destroyed_ = true;
				if (go.transform.parent_ != null) go.transform.parent_.children_.Remove(go.transform);
				roots_.Remove(go);
			}
			else if (obj is Transform tr) DestroyNow(tr.gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components_.Remove(c);
			}
			else obj.destroyed_ = true;
		}

		private static void DestroyComponent(Component c)
		{
			if (c is Behaviour b && b.awoken_)
			{
				if (b.live_)
				{
					b.live_ = false;
					Call(b, "OnDisable");
				}
				Call(b, "OnDestroy");
			}
			if (c is MonoBehaviour m) foreach (Coroutine co in m.coroutines_) co.done_ = true;
			c.destroyed_ = true;
			if (ReferenceEquals(c, SceneScript)) SceneScript = null;
		}

		// ---------- coroutines ----------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + (owner == null ? "" : owner.name) + "' is inactive!");
				return null;
			}
			var c = new Coroutine { routine_ = routine, owner_ = owner };
			c.stack_.Push(routine);
			owner.coroutines_.Add(c);
			coroutines_.Add(c);
			Advance(c);
			return c;
		}

		private static void Advance(Coroutine c)
		{
			while (c.stack_.Count > 0 && !c.done_)
			{
				IEnumerator top = c.stack_.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					c.done_ = true;
					break;
				}
				if (!moved)
				{
					c.stack_.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.stack_.Push(nested);
					continue;
				}
				c.waitFor_ = y is WaitForSeconds w ? (object)(Time.time + w.seconds_) : y;
				c.waitFrame_ = y is WaitForEndOfFrame && !endOfFrame_ ? Time.frameCount - 1 : Time.frameCount;
				return;
			}
			c.done_ = true;
			c.owner_.coroutines_.Remove(c);
		}

		private static bool Ready(Coroutine c)
		{
			object w = c.waitFor_;
			if (w is WaitForEndOfFrame) return endOfFrame_ && Time.frameCount > c.waitFrame_;
			if (endOfFrame_) return false;
			if (w is float until) return Time.time >= until - 1e-4f;
			if (w is Coroutine other) return other.done_;
			if (w is AsyncOperation op) return op.isDone;
			return Time.frameCount > c.waitFrame_;
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines_.ToArray())
			{
				if (c.done_ || c.owner_.destroyed_)
				{
					c.done_ = true;
					coroutines_.Remove(c);
					c.owner_.coroutines_.Remove(c);
					continue;
				}
				if (Ready(c)) Advance(c);
				if (c.done_) coroutines_.Remove(c);
			}
		}

		private static void RunInvokes()
		{
			foreach (GameObject go in AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (MonoBehaviour m in go.components_.OfType<MonoBehaviour>().ToArray())
				{
					foreach (var p in m.invokes_.Where(p => p.Value <= Time.time + 1e-4f).ToList())
					{
						m.invokes_.Remove(p);
						MethodInfo method = FindMessage(m.GetType(), p.Key, 0);
						if (method != null) Invoke(m, method, null);
					}
				}
			}
		}

		// ---------- scenes ----------

		internal static void RequestLoad(string scene) { pendingScene_ = scene; }

		/// <summary>Unity's scene load: what was not kept goes, a placeholder UI Root comes, and the scene's script
		/// (Cmp&lt;name&gt; or Cmp&lt;name&gt;Main) is added on a placeholder RootObject/Script (SceneScript for debug scenes).</summary>
		public static void LoadSceneNow(string scene)
		{
			foreach (GameObject root in roots_.ToArray()) if (!root.keep_) DestroyNow(root);
			foreach (Coroutine c in coroutines_.Where(c => c.owner_.destroyed_).ToList()) coroutines_.Remove(c);
			Application.loadedLevelName = scene;
			SceneScript = null;
			CreatePlaceholder("UI Root", null);
			Type type = FindSceneScript(scene);
			if (type == null)
			{
				Debug.Log("Scene " + scene + ": no script for it in the tree, the scene is empty.");
				return;
			}
			GameObject holder = scene.StartsWith("Debug") ? CreatePlaceholder("SceneScript", null)
				: CreatePlaceholder("Script", CreatePlaceholder("RootObject", null).transform);
			holder.SetActive(false);
			SceneScript = (MonoBehaviour)AddComponent(holder, type);
			if (SceneData.TryGetValue(scene, out Action<MonoBehaviour> data)) data(SceneScript);
			holder.SetActive(true);
		}

		public static Type FindSceneScript(string scene)
		{
			if (SceneScripts.TryGetValue(scene, out Type type)) return type;
			foreach (string name in new[] { "Cmp" + scene, "Cmp" + scene + "Main" })
			{
				type = FindType(name);
				if (type != null && typeof(MonoBehaviour).IsAssignableFrom(type)) return type;
			}
			return null;
		}

		public static Type FindType(string name)
		{
			foreach (Assembly a in Assemblies.Concat(new[] { typeof(Host).Assembly }))
			{
				Type t = a.GetTypes().FirstOrDefault(x => x.FullName == name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name);
				if (t != null) return t;
			}
			return null;
		}

		// ---------- placeholders ----------

		public static GameObject CreatePlaceholder(string name, Transform parent)
		{
			var go = new GameObject(name) { placeholder_ = true };
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>The scene data holds every component of this object: GetComponent no longer adds a missing one.</summary>
		public static void Complete(GameObject go) { go.placeholder_ = false; }

		/// <summary>A blank prefab asset standing in for prefab data that is not in the tree.</summary>
		internal static GameObject CreatePrefab(string name)
		{
			return new GameObject(name, true) { placeholder_ = true };
		}

		private static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (Serialized(f)) yield return f;
				}
			}
		}

		/// <summary>What Unity's serializer and the missing scene data would leave in a component's null fields.</summary>
		private static void Fill(Component c)
		{
			if (filling_.Count > 6 || filling_.Any(x => x.GetType() == c.GetType())) return;
			filling_.Push(c);
			try
			{
				foreach (FieldInfo f in SerializedFields(c.GetType()))
				{
					Type t = f.FieldType;
					if (f.GetValue(c) is Object[] items && (t == typeof(GameObject[]) || typeof(Component).IsAssignableFrom(t.GetElementType())))
					{
						// an array the code sizes: the scene data fills each entry
						for (int i = 0; i < items.Length; i++)
						{
							if (items[i] is null) items[i] = t == typeof(GameObject[]) ? Child(c, f.Name + i).gameObject : Child(c, f.Name + i).gameObject.GetComponent(t.GetElementType());
						}
					}
					if (f.GetValue(c) != null) continue;
					// Unity leaves an unset object reference null. Here a GameObject or Transform
					// field gets a placeholder child named after the field, a component field gets
					// the scene script, a component being filled or a new one on such a child, and
					// a sprite, texture or clip field gets a blank asset with the field's name.
					if (t == typeof(GameObject)) f.SetValue(c, Child(c, f.Name).gameObject);
					else if (t == typeof(Transform)) f.SetValue(c, Child(c, f.Name));
					else if (typeof(Component).IsAssignableFrom(t))
					{
						// a field of the type of the scene script, or of a component whose scene data holds this one, points at it;
						// a game component of a type the scene script holds one of points at that one
						Component owner = filling_.FirstOrDefault(t.IsInstanceOfType) ?? SceneComponent(t);
						if (SceneScript != null && t.IsInstanceOfType(SceneScript)) f.SetValue(c, SceneScript);
						else if (owner != null) f.SetValue(c, owner);
						else if (!t.IsAbstract) f.SetValue(c, Child(c, f.Name).gameObject.GetComponent(t));
					}
					else if (t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(AudioClip))
					{
						var asset = (Object)Activator.CreateInstance(t);
						asset.name = f.Name;
						f.SetValue(c, asset);
					}
					else f.SetValue(c, Blank(t, 0));
				}
			}
			finally
			{
				filling_.Pop();
			}
		}

		/// <summary>The one field of type t of the scene script (or of the outermost component being filled), filled first if need be.</summary>
		private static Component SceneComponent(Type t)
		{
			Component root = SceneScript ?? filling_.LastOrDefault();
			if (root == null || t.Assembly == typeof(Host).Assembly) return null;
			List<FieldInfo> held = SerializedFields(root.GetType()).Where(x => x.FieldType == t).ToList();
			if (held.Count != 1) return null;
			if (held[0].GetValue(root) == null && root.go_.placeholder_) held[0].SetValue(root, Child(root, held[0].Name).gameObject.GetComponent(t));
			return held[0].GetValue(root) as Component;
		}

		private static Transform Child(Component c, string name)
		{
			Transform t = c.transform.children_.Find(x => x.name == name);
			return t != null ? t : CreatePlaceholder(name, c.transform).transform;
		}

		private static object Blank(Type t, int depth)
		{
			if (t == typeof(string)) return string.Empty;
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			// Unity's serializer creates nested [Serializable] classes down to ten levels. Here
			// one nested past depth 4 stays null, as does a class with no parameterless
			// constructor.
			if (depth > 4 || !t.IsClass || t.IsAbstract || typeof(Object).IsAssignableFrom(t) || !t.IsDefined(typeof(SerializableAttribute), false)) return null;
			if (t.GetConstructor(Type.EmptyTypes) == null) return null;
			object o = Activator.CreateInstance(t);
			foreach (FieldInfo f in SerializedFields(t))
			{
				if (f.GetValue(o) == null && !typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(o, Blank(f.FieldType, depth + 1));
			}
			return o;
		}

		// ---------- instantiate ----------

		internal static Object Clone(Object original, Transform parent)
		{
			if (original is GameObject go) return CloneTree(go, parent);
			if (original is Component c)
			{
				GameObject copy = CloneTree(c.gameObject, parent);
				int index = c.gameObject.components_.IndexOf(c);
				return copy.components_[index];
			}
			Object o = original.ShallowCopy();
			o.name = original.name + "(Clone)";
			return o;
		}

		private static GameObject CloneTree(GameObject original, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			GameObject root = Copy(original, map);
			root.name = original.name + "(Clone)";
			root.transform.SetParent(parent, false);
			if (parent != null) RemoveRoot(root);
			foreach (var pair in map.ToList())
			{
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			var all = new List<GameObject>();
			Walk(root, all);
			foreach (GameObject g in all)
			{
				if (!g.activeInHierarchy) continue;
				foreach (Behaviour b in g.components_.OfType<Behaviour>().ToArray()) Wake(b);
			}
			return root;
		}

		private static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
		{
			var go = new GameObject(original.name)
			{
				placeholder_ = original.placeholder_,
				activeSelf_ = original.activeSelf_,
				tag = original.tag,
				layer = original.layer,
			};
			map[original] = go;
			Transform from = original.transform, to = go.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			map[from] = to;
			foreach (Component c in original.components_)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go_ = go;
				if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuiet(b.enabled);
				go.components_.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in from.children_)
			{
				GameObject childCopy = Copy(child.gameObject, map);
				RemoveRoot(childCopy);
				childCopy.transform.parent_ = to;
				to.children_.Add(childCopy.transform);
			}
			return go;
		}

		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool stub = from.GetType().Assembly == typeof(Host).Assembly;
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || !(stub ? !f.IsStatic : Serialized(f))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map, 0));
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (value is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map, depth), i);
				return copy;
			}
			Type t = value.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(Remap(item, map, depth));
				return list;
			}
			// A nested [Serializable] object is copied with every non-static, non-readonly field,
			// private and unserialized ones included, while Unity copies only serialized fields.
			// Past depth 4 the copy shares the original instance instead of cloning it.
			if (depth < 4 && t.IsClass && !(value is string) && !(value is Delegate) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!f.IsInitOnly && !f.IsStatic) f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
				}
				return copy;
			}
			return value;
		}
	}
}
