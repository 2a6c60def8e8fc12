// Stand-in for the Unity engine's player loop: objects, messages, coroutines, invokes, destroys, level loads, frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly List<(int index, bool additive, AsyncOperation op)> loads = new List<(int, bool, AsyncOperation)>();
		internal static bool building, loading;

		internal class Invocation { public MonoBehaviour owner; public string method; public float due, rate; }

		internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !g.IsPrefab).ToList();
		internal static IEnumerable<MonoBehaviour> Behaviours() =>
			LiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		internal static IEnumerable<Transform> Hierarchy(Transform t)
		{
			yield return t;
			foreach (var c in t.children.ToList()) foreach (var d in Hierarchy(c)) yield return d;
		}
		// An array of the asked type (so a caller may cast it to T[]) holding the items.
		internal static Array Typed(IEnumerable<Object> items, Type type)
		{
			var list = items.ToList();
			var arr = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return arr;
		}
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			var live = LiveObjects().Where(g => g.activeInHierarchy);
			if (type.IsAssignableFrom(typeof(GameObject))) return live;
			return live.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		// ---- messages: found by name on the script's class or its bases, whatever their access.
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out var found)) return found;
			found = new MethodInfo[0];
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
				if (ms.Length > 0) { found = ms; break; }
			}
			return methodCache[(type, name)] = found;
		}
		// Calls the named method with the given arguments (or with none if it takes none); found tells if one was there.
		internal static object Invoke(MonoBehaviour mb, string name, object[] args, out bool found)
		{
			found = false;
			MethodInfo pick = null; object[] use = null;
			foreach (var m in Methods(mb.GetType(), name))
			{
				var ps = m.GetParameters();
				if (ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(b => b)) { pick = m; use = args; break; }
				if (ps.Length == 0 && pick == null) { pick = m; use = new object[0]; }
			}
			if (pick == null) return null;
			found = true;
			try { return pick.Invoke(mb, use); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
		// A message: a method returning IEnumerator runs as a coroutine, as Unity does.
		internal static bool Send(MonoBehaviour mb, string name, params object[] args)
		{
			var r = Invoke(mb, name, args, out bool found);
			if (r is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e, null);
			return found;
		}
		internal static bool SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			if (go.activeInHierarchy)
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
					if (!mb.destroyed) any |= Send(mb, name, value == null ? new object[0] : new[] { value });
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
			return any;
		}
		// Sends a message to every script of every active scene object.
		internal static void SendToAll(string name, params object[] args)
		{
			foreach (var mb in Behaviours()) if (!mb.destroyed && mb.go.activeInHierarchy) Send(mb, name, args);
		}

		// ---- activation: Awake when an object first becomes active, OnEnable/OnDisable as it turns on and off.
		internal static void Activate(GameObject root)
		{
			if (root.destroyed || root.IsPrefab) return;
			foreach (var t in Hierarchy(root.transform).ToList())
				foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
				{
					if (mb.destroyed) continue;
					if (mb.go.activeInHierarchy)
					{
						if (!mb.awoken)
						{
							if (building) continue;
							mb.awoken = true;
							Send(mb, "Awake");
							if (mb.destroyed || !mb.go.activeInHierarchy) continue;
						}
						if (mb.enabled != mb.onEnableSent) { mb.onEnableSent = mb.enabled; Send(mb, mb.enabled ? "OnEnable" : "OnDisable"); }
					}
					else
					{
						if (mb.onEnableSent) { mb.onEnableSent = false; Send(mb, "OnDisable"); }
						mb.StopAllCoroutines();
					}
				}
		}

		// ---- destroy
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				var all = Hierarchy(go.transform).Select(t => t.gameObject).ToList();
				foreach (var g in all)
					foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Retire(mb);
				go.transform.parentT?.children.Remove(go.transform);
				go.transform.parentT = null;
				foreach (var g in all)
				{
					foreach (var c in g.components) c.destroyed = true;
					g.destroyed = true;
				}
				objects.RemoveAll(g => g.destroyed);
			}
			else if (obj is Component c)
			{
				// A Transform is silently kept here; Unity logs an error that destroying the
				// transform component is not allowed.
				if (c is Transform) return;
				if (c is MonoBehaviour mb) Retire(mb);
				c.destroyed = true;
				c.go.components.RemoveAll(x => ReferenceEquals(x, c));
			}
			else obj.destroyed = true;
		}
		static void Retire(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (mb.onEnableSent) { mb.onEnableSent = false; Send(mb, "OnDisable"); }
			if (mb.awoken) Send(mb, "OnDestroy");
			mb.StopAllCoroutines();
			invokes.RemoveAll(i => i.owner == mb);
			mb.destroyed = true;
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { owner = owner, methodName = methodName };
			if (routine == null) { co.done = true; return co; }
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true; return co;
			}
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}
		static void Step(Coroutine co)
		{
			co.lastFrame = Time.frameCount;
			co.wait = null; co.endOfFrame = false;
			while (!co.done)
			{
				if (co.owner.destroyed) { co.done = true; return; }
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is Coroutine other && other.done) continue;
				if (y is WaitForEndOfFrame) co.endOfFrame = true;
				else if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				co.wait = y;
				return;
			}
		}
		static bool Ready(Coroutine co)
		{
			switch (co.wait)
			{
				case WaitForSeconds _: return Time.time >= co.resumeAt;
				case Coroutine c: return c.done;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToList())
			{
				if (co.done || co.endOfFrame != endOfFrame) continue;
				if (!endOfFrame && (co.lastFrame == Time.frameCount || !Ready(co))) continue;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- levels
		internal static void BuildScene(int index)
		{
			var build = scenes[index].build;
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (var go in LiveObjects().Where(g => g.transform.parentT == null)) Activate(go);
		}
		// Loads asked for before this frame; one asked for while loading waits for the next frame.
		static void ProcessLoads()
		{
			var batch = loads.ToList();
			loads.Clear();
			loading = batch.Count > 0;
			foreach (var (index, additive, op) in batch)
			{
				if (!additive)
				{
					foreach (var go in LiveObjects().Where(g => g.transform.parentT == null && !g.keepOnLoad)) DestroyNow(go);
					Application.loadedLevelIndex = index;
					Application.loadedLevelNameValue = scenes[index].name;
				}
				BuildScene(index);
				if (op != null) op.isDone = true;
				SendToAll("OnLevelWasLoaded", index);
			}
			loading = false;
		}

		// ---- one frame of the player loop
		internal static void Frame(float dt)
		{
			Time.frameCount++;
			// Real time in this stub is the sum of the frame deltas handed in, not the wall clock
			// that Unity reads; like Unity's, it ignores timeScale.
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			ProcessLoads();
			for (bool more = true; more;)
			{
				more = false;
				foreach (var mb in Behaviours())
					if (!mb.destroyed && mb.awoken && !mb.started && mb.enabled && mb.go.activeInHierarchy)
					{
						mb.started = true; more = true;
						Send(mb, "Start");
					}
			}
			// Physics steps once per frame by the scaled frame delta and no FixedUpdate message is
			// sent; Unity steps physics on a fixed timestep, zero or more times a frame, calling
			// FixedUpdate each time.
			Physics.Move(Time.deltaTime);
			Call("Update");
			RunCoroutines(false);
			foreach (var inv in invokes.ToList())
			{
				if (!invokes.Contains(inv) || inv.due > Time.time) continue;
				if (inv.rate > 0) inv.due += inv.rate; else invokes.Remove(inv);
				if (!inv.owner.destroyed) Send(inv.owner, inv.method);
			}
			Call("LateUpdate");
			Physics.Contacts();
			RunCoroutines(true);
			var due = pendingDestroy.Where(p => p.time <= Time.time).Select(p => p.obj).ToList();
			pendingDestroy.RemoveAll(p => p.time <= Time.time);
			foreach (var o in due) DestroyNow(o);
		}
		static void Call(string message)
		{
			foreach (var mb in Behaviours())
				if (!mb.destroyed && mb.started && mb.enabled && mb.go.activeInHierarchy && Methods(mb.GetType(), message).Length > 0) Send(mb, message);
		}

		internal static void Reset()
		{
			foreach (var go in objects.ToList()) if (!go.destroyed && go.transform.parentT == null) DestroyNow(go);
			objects.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear(); scenes.Clear(); loads.Clear();
			building = loading = false;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal bool done, endOfFrame;
		internal float resumeAt;
		internal int lastFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
