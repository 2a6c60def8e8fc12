// Stand-in for the Unity engine's Transform: local and world position, rotation and scale, parent and children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get => parentT;
			set
			{
				if (value == parentT) return;
				for (var p = value; p != null; p = p.parentT) if (p == this) return;
				Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				position = pos; rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				if (gameObject != null) Engine.Activate(gameObject);
			}
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount => children.Count;
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws UnityException.
		/// </summary>
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				Transform found = null;
				foreach (var c in t.children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		/// <summary>
		/// Scales multiply per axis and ignore the parent's rotation. Unity derives lossyScale from
		/// the full world matrix, so a rotated parent with non-uniform scale gives a different
		/// value there.
		/// </summary>
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parentT == null ? q : parentT.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(localRotation) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
		}

		public void Rotate(Vector3 euler, Space space = Space.Self)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
	}

	public enum Space { World = 0, Self = 1 }
}
