// Stand-in for Unity's physics queries: Raycast and SphereCast over the active sphere and box
// colliders of the scene, filtered by layer masks. Boxes are axis-aligned in world space.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool enabledFlag = true;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>Distance along the ray at which a sphere of radius r first touches this collider, with the normal there; false if never.</summary>
		internal virtual bool Cast(Ray ray, float r, out float t, out Vector3 normal) { t = 0; normal = Vector3.zero; return false; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2); } }

		internal override bool Cast(Ray ray, float r, out float t, out Vector3 normal)
		{
			normal = Vector3.zero;
			Vector3 oc = ray.origin - WorldCenter;
			float R = WorldRadius + r;
			float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - R * R;
			float disc = b * b - c;
			t = -b - Mathf.Sqrt(Mathf.Max(disc, 0));
			if (c <= 0 || disc < 0 || t < 0) return false;
			normal = (ray.GetPoint(t) - WorldCenter).normalized;
			return true;
		}
		internal Vector3 SurfacePoint(Vector3 normal) { return WorldCenter + normal * WorldRadius; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// Rotation is not taken into account, so the box stays aligned with the world axes, while
		/// a Unity BoxCollider turns with its transform.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
			}
		}

		internal override bool Cast(Ray ray, float r, out float t, out Vector3 normal)
		{
			Bounds b = bounds;
			// Growing the box by r on every side gives square corners and edges, so a sphere cast
			// can hit near a corner where Unity's rounded sweep would miss.
			Vector3 min = b.min - Vector3.one * r, max = b.max + Vector3.one * r;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			normal = Vector3.zero;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Mathf.Abs(d) < 1e-8f)
				{
					if (o < min[i] || o > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
				Vector3 n = Vector3.zero;
				n[i] = -Mathf.Sign(d);
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tmin) { tmin = t1; normal = n; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			t = tmin;
			return tmin > 0;
		}
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Only the gravity flag is kept and nothing here moves the body, unlike Unity's simulated
		/// Rigidbody.
		/// </summary>
		public bool useGravity = true;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Bubble", "FallBubble", "RayBubble", "NextBubble", "TargetBubble", "Wall" };
		public static int NameToLayer(string name) { return System.Array.IndexOf(names, name); }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			return Cast(ray, 0f, out hit, maxDistance, layerMask);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask)
		{
			return Cast(ray, radius, out hit, maxDistance, layerMask);
		}

		static bool Cast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Colliders(layerMask))
			{
				float t; Vector3 n;
				if (!c.Cast(ray, radius, out t, out n) || t > best) continue;
				best = t;
				found = true;
				SphereCollider s = c as SphereCollider;
				Vector3 p = s != null ? s.SurfacePoint(n) : ray.GetPoint(t) - n * radius;
				hit = new RaycastHit { point = p, normal = n, distance = t, collider = c };
			}
			return found;
		}

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (GameObject go in Host.AllObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					if (col != null && col.enabled && !col.destroyed) yield return col;
				}
			}
		}
	}
}
