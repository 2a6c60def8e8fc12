// Stand-in for the Vectrosity line plug-in: VectorLine, Vector, LineType, Joins (points and colours kept, nothing drawn).
using UnityEngine;

public enum LineType { Continuous, Discrete }
public enum Joins { Fill, Weld, None }

// A screen-space line: its points, one colour per segment, and the object that would show it.
public class VectorLine
{
	public string name;
	public Vector2[] points2;
	public Color[] colors;
	public Material material;
	public float lineWidth;
	public LineType lineType;
	public Joins joins;
	public int depth;
	public float textureScale = 1f;
	public GameObject vectorObject;

	public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType)
		: this(name, points, material, width, lineType, Joins.None) { }

	public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType, Joins joins)
	{
		this.name = name;
		points2 = points;
		this.material = material;
		lineWidth = width;
		this.lineType = lineType;
		this.joins = joins;
		colors = new Color[SegmentCount];
		for (int i = 0; i < colors.Length; i++) colors[i] = Color.white;
		vectorObject = new GameObject("Vector " + name);
	}

	public int SegmentCount { get { return lineType == LineType.Continuous ? Mathf.Max(0, points2.Length - 1) : points2.Length / 2; } }
}

public static class Vector
{
	static Camera cam;

	public static Camera SetCamera(Camera camera) { return SetCamera(camera, CameraClearFlags.Depth, false); }

	public static Camera SetCamera(Camera camera, CameraClearFlags clearFlags, bool useOrtho)
	{
		cam = camera;
		return cam;
	}

	public static Camera GetCamera() { return cam != null ? cam : Camera.main; }

	// nothing is drawn, so the vector camera's depth has no effect
	public static void SetVectorCamDepth(int depth) { }

	// Fills the line's points with a Catmull-Rom spline through the given points.
	public static void MakeSplineInLine(VectorLine line, Vector2[] splinePoints)
	{
		Vector2[] pts = line.points2;
		int n = splinePoints.Length;
		if (n == 0 || pts.Length == 0) return;
		for (int i = 0; i < pts.Length; i++)
		{
			if (n == 1 || pts.Length == 1) { pts[i] = splinePoints[i * (n - 1) / Mathf.Max(1, pts.Length - 1)]; continue; }
			float u = (float)i / (pts.Length - 1) * (n - 1);
			int k = Mathf.Min((int)u, n - 2);
			float t = u - k;
			Vector2 p0 = splinePoints[Mathf.Max(k - 1, 0)], p1 = splinePoints[k], p2 = splinePoints[k + 1], p3 = splinePoints[Mathf.Min(k + 2, n - 1)];
			pts[i] = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
		}
	}

	// Fills the first segments + 1 points with a circle (the last point closes it).
	public static void MakeCircleInLine(VectorLine line, Vector3 origin, float radius, int segments, float pointRotation)
	{
		for (int i = 0; i <= segments && i < line.points2.Length; i++)
		{
			float a = (pointRotation + i * 360f / segments) * Mathf.Deg2Rad;
			line.points2[i] = new Vector2(origin.x + Mathf.Cos(a) * radius, origin.y + Mathf.Sin(a) * radius);
		}
	}

	// Drawing is the renderer's part; the stand-in keeps the line's data only.
	public static void DrawLine(VectorLine line) { }

	public static void SetColor(VectorLine line, Color color)
	{
		for (int i = 0; i < line.colors.Length; i++) line.colors[i] = color;
	}

	public static void SetColorsSmooth(VectorLine line, Color[] colors)
	{
		for (int i = 0; i < line.colors.Length && i < colors.Length; i++) line.colors[i] = colors[i];
	}

	public static void SetTextureScale(VectorLine line, float scale) { line.textureScale = scale; }
}
