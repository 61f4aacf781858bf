// Stand-in for Unity's Component, Behaviour and MonoBehaviour: lifecycle messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go_;

		public GameObject gameObject { get { return go_; } }
		public Transform transform { get { return go_ == null ? null : go_.transform; } }
		public override string name { get { return go_ == null ? base.name : go_.name; } set { if (go_ != null) go_.name = value; else base.name = value; } }
		public string tag { get { return go_.tag; } set { go_.tag = value; } }

		public bool CompareTag(string t) { return go_.CompareTag(t); }
		public T GetComponent<T>() { return go_.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go_.GetComponent(type); }
		public Component GetComponent(string type) { return go_.GetComponent(type); }
		public T[] GetComponents<T>() { return go_.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go_.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go_.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go_.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go_.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go_.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>() { return go_.GetComponentsInParent<T>(); }
		public void SendMessage(string methodName) { go_.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go_.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go_.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { go_.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver) { go_.BroadcastMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		private bool enabled_ = true;
		internal bool awoken_;
		internal bool started_;
		internal bool live_;

		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value) return;
				enabled_ = value;
				Host.Refresh(this);
			}
		}

		internal void SetEnabledQuiet(bool value) { enabled_ = value; }

		public bool isActiveAndEnabled { get { return enabled_ && go_ != null && go_.activeInHierarchy; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine_;
		internal MonoBehaviour owner_;
		internal Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
		internal object waitFor_;
		internal int waitFrame_;
		internal bool done_;
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines_ = new List<Coroutine>();
		internal readonly List<KeyValuePair<string, float>> invokes_ = new List<KeyValuePair<string, float>>();

		/// <summary>
		/// Only stored: Host never sends OnGUI, so this value changes nothing, while in Unity it
		/// decides whether OnGUI gets a layout pass.
		/// </summary>
		public bool useGUILayout { get; set; }

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMessage(GetType(), methodName, value == null ? 0 : 1);
			return StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done_ = true; }

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines_.Where(c => c.routine_ == routine)) c.done_ = true;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines_.Where(c => c.routine_ != null && c.routine_.GetType().Name.Contains("<" + methodName + ">"))) c.done_ = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines_) c.done_ = true;
		}

		public void Invoke(string methodName, float time) { invokes_.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }

		public void CancelInvoke() { invokes_.Clear(); }

		public void CancelInvoke(string methodName) { invokes_.RemoveAll(p => p.Key == methodName); }

		public bool IsInvoking(string methodName) { return invokes_.Any(p => p.Key == methodName); }
	}
}
