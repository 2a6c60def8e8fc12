// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (coroutines, Invoke, messages).
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get => go; internal set => go = value; }
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.tag == t;

		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);

		public Renderer renderer => go.renderer;
		public Collider collider => go.collider;
		public Rigidbody rigidbody => go.rigidbody;
		public AudioSource audio => go.audio;
		public Animation animation => go.animation;
		public Camera camera => go.camera;
		public NetworkView networkView => go.networkView;
		public GUIText guiText => go.guiText;

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set { if (isEnabled == value) return; isEnabled = value; if (this is MonoBehaviour && go != null) Engine.Activate(go); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, onEnableSent;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var r = Engine.Invoke(this, methodName, value == null ? new object[0] : new[] { value }, out bool found);
			if (!found) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return r is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName)) c.done = true;
		}
		public void StopAllCoroutines()
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
		}

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.owner == this && i.method == methodName);
		public bool IsInvoking() => Engine.invokes.Any(i => i.owner == this);
	}
}
