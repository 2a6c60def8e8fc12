// Stand-in for the Unity engine's GameObject: components, active state, name, tag, layer, Find, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isPrefab;
		Transform trans;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			trans = new Transform { gameObject = this };
			components.Add(trans);
			if (register) Engine.objects.Add(this);
		}

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform => trans;
		public GameObject gameObject => this;
		internal bool IsPrefab => transform.root.gameObject.isPrefab;

		public bool activeInHierarchy => activeSelfValue && (trans.parentT == null || trans.parentT.gameObject.activeInHierarchy);
		// Unity 4: reading gives activeInHierarchy, writing is SetActive.
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Engine.Activate(this);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (var t in Engine.Hierarchy(trans)) t.gameObject.activeSelfValue = state;
			Engine.Activate(this);
		}
		/// <summary>
		/// Any string is compared as it stands in this stub, whereas Unity reports an error when
		/// the tag is not defined in the project.
		/// </summary>
		public bool CompareTag(string t) => tag == t;

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) Engine.Activate(this);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component[] GetComponents(Type type) => (Component[])Engine.Typed(components.Where(c => !c.destroyed && type.IsInstanceOfType(c)), type);
		public T[] GetComponents<T>() where T : Component => (T[])GetComponents(typeof(T));
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();
		public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
			(Component[])Engine.Typed(Engine.Hierarchy(trans).Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)), type);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => (T[])GetComponentsInChildren(typeof(T), includeInactive);

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public Camera camera => GetComponent<Camera>();
		public NetworkView networkView => GetComponent<NetworkView>();
		public GUIText guiText => GetComponent<GUIText>();

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			Engine.SendMessage(this, methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, options);

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				string[] parts = name.TrimStart('/').Split('/', 2);
				foreach (var go in Engine.LiveObjects().Where(g => g.transform.parentT == null && g.name == parts[0]))
				{
					var t = go.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
