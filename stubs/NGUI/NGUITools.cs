// Stand-in for NGUI's EventDelegate, NGUITools, UICamera (its touch messages: Notify, and a press-drag-release over
// objects: Drag, Release) and RealTime.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Imitates NGUI's event delegates, child helpers, touch messages and real-time clock with plain
/// Unity calls and reflection; UICamera's Drag and Release replay a press-drag-release, keeping the
/// touch in the static currentTouch so that repeated Drag calls on the same object continue one
/// drag until Release resets it.
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	public class Parameter
	{
		public Object obj;
		public string field;
		public System.Type expectedType = typeof(void);

		public Parameter() { }
		public Parameter(Object obj, string field) { this.obj = obj; this.field = field; }

		public object value
		{
			get
			{
				if (obj == null || string.IsNullOrEmpty(this.field)) return obj;
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo f = obj.GetType().GetField(this.field, flags);
				if (f != null) return f.GetValue(obj);
				PropertyInfo p = obj.GetType().GetProperty(this.field, flags);
				return p == null ? null : p.GetValue(obj);
			}
		}
	}

	private Callback callback_;
	private MethodInfo method_;

	public MonoBehaviour target { get; private set; }
	public string methodName { get; private set; }
	public Parameter[] parameters { get; private set; } = new Parameter[0];
	public bool oneShot;

	public EventDelegate() { }

	public EventDelegate(Callback call) { callback_ = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
		method_ = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == methodName);
		if (method_ != null) parameters = method_.GetParameters().Select(p => new Parameter { expectedType = p.ParameterType }).ToArray();
	}

	public bool isValid { get { return callback_ != null || method_ != null; } }

	public bool Execute()
	{
		if (callback_ != null)
		{
			callback_();
			return true;
		}
		if (method_ == null || target == null) return false;
		method_.Invoke(target, parameters.Length == 0 ? null : parameters.Select(p => p.value).ToArray());
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	/// <summary>
	/// This stub always adds a new delegate, even when the list already holds the same callback,
	/// and throws on a null list; NGUI returns the existing entry instead of adding a duplicate,
	/// and only logs a warning for a null list.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		var d = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(d);
		return d;
	}

	public static void Add(List<EventDelegate> list, EventDelegate d) { list.Add(d); }

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		Add(list, callback);
	}

	public static void Set(List<EventDelegate> list, EventDelegate d)
	{
		list.Clear();
		list.Add(d);
	}

	/// <summary>
	/// Removes every delegate wrapping the callback and throws on a null list; NGUI removes only
	/// the first match and returns false for a null list.
	/// </summary>
	public static bool Remove(List<EventDelegate> list, Callback callback) { return list.RemoveAll(d => d.callback_ == callback) > 0; }
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent) { return AddChild(parent, true); }

	public static GameObject AddChild(GameObject parent, bool undo)
	{
		var go = new GameObject("GameObject");
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Instantiates the prefab under the parent, with its local position, rotation and scale reset.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab, parent == null ? null : parent.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		if (parent != null) go.layer = parent.layer;
		return go;
	}

	/// <summary>Adds the box collider that takes the widget's touches (nothing is drawn, so it has no size here).</summary>
	public static BoxCollider AddWidgetCollider(GameObject go) { return go.AddComponent<BoxCollider>(); }

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddChild<UISprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static void Destroy(Object obj)
	{
		if (obj is GameObject go) go.transform.SetParent(null);
		Object.Destroy(obj);
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : go.GetComponentInParent<T>(); }
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public bool dragStarted;
	}

	public static int currentTouchID = -1;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static GameObject hoveredObject;
	public static GameObject selectedObject;

	/// <summary>Sends a touch event (OnPress, OnClick, ...) to the object, as a touch on it does.</summary>
	public static void Notify(GameObject go, string funcName, object obj = null)
	{
		if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A finger pressing the object and moving it onto the target, as NGUI reports it: OnPress(true) on a new
	/// touch, OnDragStart on the first move, then OnDrag by the move; the finger stays down over the target (the touch's
	/// position is the target's).</summary>
	public static void Drag(GameObject go, GameObject target)
	{
		if (currentTouch.pressed != go)
		{
			currentTouch = new MouseOrTouch { pressed = go, current = go, pos = Camera.main.WorldToScreenPoint(go.transform.position) };
			Notify(go, "OnPress", true);
		}
		Transform t = go.transform;
		Vector3 to = t.parent == null ? target.transform.position : t.parent.InverseTransformPoint(target.transform.position);
		Vector2 delta = to - t.localPosition;
		currentTouch.totalDelta += delta;
		currentTouch.pos = Camera.main.WorldToScreenPoint(target.transform.position);
		if (!currentTouch.dragStarted)
		{
			currentTouch.dragStarted = true;
			Notify(go, "OnDragStart");
		}
		Notify(go, "OnDrag", delta);
		hoveredObject = target;
	}

	/// <summary>The finger leaving the object: OnDragEnd after a drag, then OnPress(false).</summary>
	public static void Release(GameObject go)
	{
		if (currentTouch.dragStarted) Notify(go, "OnDragEnd");
		Notify(go, "OnPress", false);
		currentTouch = new MouseOrTouch();
	}
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
