// Stand-in for the Unity engine's Object: identity, "== null" after Destroy, Destroy, Instantiate, Find*.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		[NonSerialized] internal int id = ++nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] string objName;

		public virtual string name { get => objName; set => objName = value; }
		public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

		// As Unity's: a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object o) => o is Object ob ? this == ob : (o == null && destroyed);
		public override int GetHashCode() => id;

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (obj) Engine.pendingDestroy.Add((obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object obj)
		{
			if (obj is Component c) obj = c.gameObject;
			if (obj is GameObject go) go.transform.root.gameObject.keepOnLoad = true; else if (obj) obj.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) => Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

		public static Object FindObjectOfType(Type type) => Engine.FindObjects(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => (Object[])Engine.Typed(Engine.FindObjects(type), type);
		public static Object[] FindSceneObjectsOfType(Type type) => FindObjectsOfType(type);

		// ---- Instantiate: copies a hierarchy as Unity's serialization would, remapping references into the copy.
		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = (Object)original.CloneShallow();
				copy.id = ++nextId; copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var created = new List<GameObject>();
			GameObject root = CloneTree(src, null, map, created);
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			root.name = src.name + "(Clone)";
			Transform rt = root.transform, st = src.transform;
			rt.localPosition = position ?? st.position;
			rt.localRotation = rotation ?? st.rotation;
			rt.localScale = st.localScale;
			foreach (var go in created) Engine.objects.Add(go);
			Engine.Activate(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> created)
		{
			var go = new GameObject(src.name, false);
			go.activeSelfValue = src.activeSelfValue; go.tag = src.tag; go.layer = src.layer;
			created.Add(go);
			map[src] = go; map[src.transform] = go.transform;
			var t = go.transform; var s = src.transform;
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go; go.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in s.children.ToList()) CloneTree(child.gameObject, t, map, created);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				if (t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
				bool engineOwn = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!engineOwn && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!engineOwn && !Serializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		// What Unity's serializer keeps: primitives, enums, strings, engine structs, Objects, [Serializable] types, arrays and List<> of them.
		static bool Serializable(Type t, bool inner = false)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
			if (!inner && t.IsArray && t.GetArrayRank() == 1) return Serializable(t.GetElementType(), true);
			if (!inner && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], true);
			return !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray;
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			// A null value stays null in the copy, while Unity's serializer gives a null field of
			// a [Serializable] class, array or List<> type a new, empty value.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in l) nl.Add(CopyValue(e, map));
				return nl;
			}
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
			var copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, map);
			return copy;
		}

		internal virtual object CloneShallow() => MemberwiseClone();
	}
}
