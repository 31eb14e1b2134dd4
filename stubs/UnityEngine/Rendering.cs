// Stand-in for UnityEngine's rendering types, written from the game's calls. Nothing is drawn: they
// hold what the game sets and reads back (materials, meshes, visibility to the cameras).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		public FilterMode filterMode { get; set; }
		public float mipMapBias { get; set; }
	}

	public class RenderTexture : Texture { }

	public class Shader : Object
	{
		/// <summary>Shaders are the project's assets; each name finds one.</summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		[NonSerialized] Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);
		public Shader shader { get; set; }
		public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { return vectors.TryGetValue(propertyName, out var v) ? v : new Vector4(); }

		internal override Object Copy()
		{
			var m = (Material)base.Copy();
			m.vectors = new Dictionary<string, Vector4>(vectors);
			return m;
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public int vertexCount { get { return vertices.Length; } }

		internal override Object Copy()
		{
			var m = (Mesh)base.Copy();
			m.vertices = (Vector3[])vertices.Clone(); m.uv = (Vector2[])uv.Clone(); m.triangles = (int[])triangles.Clone();
			m.colors = (Color[])colors.Clone(); m.normals = (Vector3[])normals.Clone(); m.tangents = (Vector4[])tangents.Clone();
			return m;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial { get; set; }

		/// <summary>The world box: a sprite's size on the object, else its mesh, else one unit, scaled.</summary>
		public Bounds bounds
		{
			get
			{
				var plane = gameObject.components.OfType<exPlane>().FirstOrDefault();
				var filter = gameObject.GetComponent<MeshFilter>();
				Vector3 size = Vector3.one, center = Vector3.zero;
				if (plane != null) size = plane.LocalSize();
				else if (filter != null && filter.mesh != null && filter.mesh.vertexCount > 0)
				{
					var v = filter.mesh.vertices;
					Vector3 min = new Vector3(v.Min(p => p.x), v.Min(p => p.y), v.Min(p => p.z));
					Vector3 max = new Vector3(v.Max(p => p.x), v.Max(p => p.y), v.Max(p => p.z));
					size = max - min;
					center = (min + max) * 0.5f;
				}
				var s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}

		/// <summary>Seen by an enabled camera: enabled, active and inside a camera's view.</summary>
		public bool isVisible
		{
			get { return enabled && !destroyed && gameObject.activeInHierarchy && Camera.Live().Any(c => c.Sees(bounds)); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public Color backgroundColor { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float fieldOfView { get; set; } = 60;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		internal static IEnumerable<Camera> Live()
		{
			return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled);
		}

		/// <summary>Half the view's size in world units at a distance in front of the camera.</summary>
		internal Vector2 HalfView(float distance)
		{
			float h = orthographic ? orthographicSize : Math.Abs(distance) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector2(h * aspect, h);
		}

		/// <summary>A screen point in pixels (z: the distance in front of the camera) to the world.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var half = HalfView(p.z);
			var c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * half.x, c.y + (p.y / Screen.height * 2 - 1) * half.y, c.z + p.z);
		}

		/// <summary>A world point to the screen in pixels, with its distance in front of the camera as z.</summary>
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			var half = HalfView(w.z - c.z);
			return new Vector3(((w.x - c.x) / half.x + 1) / 2 * Screen.width, ((w.y - c.y) / half.y + 1) / 2 * Screen.height, w.z - c.z);
		}

		internal bool Sees(Bounds b)
		{
			var p = transform.position;
			var half = HalfView(b.center.z - p.z);
			return b.max.z > p.z && b.min.x <= p.x + half.x && b.max.x >= p.x - half.x && b.min.y <= p.y + half.y && b.max.y >= p.y - half.y;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class Graphics
	{
		/// <summary>Host hook: what was drawn this frame (where, with which material).</summary>
		public static List<(Vector3 position, Material material)> drawn = new List<(Vector3, Material)>();

		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { drawn.Add((position, material)); }
	}

	public static class Resources
	{
		public static Object[] FindObjectsOfTypeAll(Type type) { return Host.Collect(type, o => true); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.log.WriteLine(message); }
		public static void LogError(object message) { Host.log.WriteLine("ERROR " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
