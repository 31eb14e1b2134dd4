// Stand-in for UnityEngine's physics, written from the game's calls: colliders as world boxes,
// Linecast/Raycast against them by layer mask, and trigger messages from overlapping boxes. Rigidbodies
// hold their settings; there is no rigid-body simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger { get; set; }

		/// <summary>The world-space box around the collider.</summary>
		public Bounds bounds
		{
			get
			{
				var box = LocalBox();
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					var corner = box.center + new Vector3((i & 1) == 0 ? -box.extents.x : box.extents.x,
						(i & 2) == 0 ? -box.extents.y : box.extents.y, (i & 4) == 0 ? -box.extents.z : box.extents.z);
					var w = transform.TransformPoint(corner);
					min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
					max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBox() { return new Bounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// Sphere colliders are boxes with sides of twice the radius here, so casts and triggers
		/// hit their corners, unlike Unity, which tests the sphere itself.
		/// </summary>
		internal override Bounds LocalBox() { return new Bounds(center, Vector3.one * (radius * 2)); }
	}

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationY = 32 }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool freezeRotation { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		/// <summary>A force in the body's own axes, applied for one frame to a body of unit mass.</summary>
		public void AddRelativeForce(float x, float y, float z)
		{
			// The velocity changes at once, using the frame's deltaTime and ignoring mass; Unity
			// applies a force at the next physics step over fixedDeltaTime and divides it by the
			// body's mass.
			velocity += transform.rotation * new Vector3(x, y, z) * Time.deltaTime;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			var d = end - start;
			return Cast(start, d.normalized, d.magnitude, layerMask, out hitInfo);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction.normalized, distance, layerMask, out hitInfo);
		}

		/// <summary>The nearest box the ray enters; a box that holds the origin is not hit.</summary>
		static bool Cast(Vector3 o, Vector3 dir, float length, int mask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (var c in Colliders())
			{
				if ((mask & (1 << c.gameObject.layer)) == 0) continue;
				var b = c.bounds;
				float tmin = 0, tmax = length;
				int axis = -1;
				bool missed = false;
				for (int a = 0; a < 3 && !missed; a++)
				{
					float p = a == 0 ? o.x : a == 1 ? o.y : o.z, v = a == 0 ? dir.x : a == 1 ? dir.y : dir.z;
					float lo = a == 0 ? b.min.x : a == 1 ? b.min.y : b.min.z, hi = a == 0 ? b.max.x : a == 1 ? b.max.y : b.max.z;
					if (Math.Abs(v) < 1e-8f) { missed = p < lo || p > hi; continue; }
					float t1 = (lo - p) / v, t2 = (hi - p) / v;
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 >= tmin) { tmin = t1; axis = a; }
					tmax = Math.Min(tmax, t2);
					missed = tmin > tmax;
				}
				if (missed || axis < 0 || tmin >= best) continue;
				best = tmin;
				float s = axis == 0 ? -Math.Sign(dir.x) : axis == 1 ? -Math.Sign(dir.y) : -Math.Sign(dir.z);
				hit = new RaycastHit
				{
					point = o + dir * tmin, distance = tmin, collider = c,
					normal = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0)
				};
			}
			return hit.collider != null;
		}

		static IEnumerable<Collider> Colliders()
		{
			return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live);
		}

		/// <summary>Sends OnTriggerEnter / OnTriggerExit to both objects of each pair, one a trigger, whose boxes start or stop overlapping.</summary>
		internal static void CheckTriggers()
		{
			var live = Colliders().Select(c => (c, b: c.bounds)).OrderBy(p => p.b.min.x).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length && live[j].b.min.x <= live[i].b.max.x; j++)
				{
					var (a, b) = (live[i].c, live[j].c);
					// Any overlapping pair with a trigger qualifies here, unlike Unity, which
					// sends trigger messages only when one of the two objects has a Rigidbody.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !live[i].b.Intersects(live[j].b)) continue;
					var pair = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
					now.Add(pair);
					if (!overlaps.Contains(pair)) Send(pair, "OnTriggerEnter");
				}
			foreach (var pair in overlaps.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToArray())
				Send(pair, "OnTriggerExit");
			overlaps = now;
		}

		static void Send((Collider a, Collider b) pair, string message)
		{
			foreach (var m in pair.a.gameObject.components.OfType<MonoBehaviour>().ToArray()) Host.Call(m, message, pair.b);
			foreach (var m in pair.b.gameObject.components.OfType<MonoBehaviour>().ToArray()) Host.Call(m, message, pair.a);
		}
	}
}
