// Stand-in for the Unity engine's Camera: settings and the orthographic and perspective screen/world mapping.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float? aspectSet;
		public bool orthographic { get; set; }
		public bool isOrthoGraphic { get => orthographic; set => orthographic = value; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		/// <summary>
		/// These settings are only stored and nothing is drawn, so depth, cullingMask, clearFlags
		/// and transparencySortMode have no effect here, unlike Unity, where they steer rendering.
		/// </summary>
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public TransparencySortMode transparencySortMode { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;
		public float aspect { get => aspectSet ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); set => aspectSet = value; }

		static bool Usable(Camera c) => c && c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.IsPrefab;
		// The first enabled camera tagged MainCamera.
		public static Camera main => Engine.LiveObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(Usable);
		public static Camera mainCamera => main;

		float HalfHeightAt(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hh = HalfHeightAt(q.z);
			if (hh == 0) return new Vector3(0.5f, 0.5f, q.z);
			return new Vector3(0.5f + q.x / (2 * hh * aspect), 0.5f + q.y / (2 * hh), q.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = HalfHeightAt(v.z);
			Vector3 q = new Vector3((v.x - 0.5f) * 2 * hh * aspect, (v.y - 0.5f) * 2 * hh, v.z);
			return transform.position + transform.rotation * q;
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3(r.width == 0 ? 0 : (s.x - r.x) / r.width, r.height == 0 ? 0 : (s.y - r.y) / r.height, s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s); v.z = nearClipPlane;
			Vector3 o = ViewportToWorldPoint(v);
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2 }
}
