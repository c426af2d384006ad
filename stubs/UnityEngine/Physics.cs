// Stand-in for UnityEngine.Physics, Ray and RaycastHit (engine not available here): sphere/box raycasts and trigger checks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			float m = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
			this.direction = m > 0f ? direction * (1f / m) : direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Live())
			{
				float d;
				if (!Hit(c, ray, out d) || d > best) continue;
				best = d;
				found = true;
				hitInfo = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
			}
			return found;
		}

		static List<Collider> Live()
		{
			var r = new List<Collider>();
			foreach (Collider c in EngineHost.colliders) if (!c.destroyed && c.enabled && c.go.activeInHierarchy) r.Add(c);
			return r;
		}

		static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		/// <summary>
		/// Only sphere and box colliders can be hit; any other collider type is skipped, whereas
		/// Unity's raycast tests every collider type.
		/// </summary>
		static bool Hit(Collider c, Ray ray, out float dist)
		{
			dist = 0f;
			if (c is SphereCollider s)
			{
				Vector3 oc = ray.origin - s.C;
				float r = s.R, b = Dot(oc, ray.direction), q = Dot(oc, oc) - r * r;
				if (q <= 0f) return false;
				float disc = b * b - q;
				if (disc < 0f) return false;
				dist = -b - (float)Math.Sqrt(disc);
				return dist >= 0f;
			}
			if (c is BoxCollider box)
			{
				Vector3 o = box.ToLocal(ray.origin), d = box.DirToLocal(ray.direction), h = box.Half;
				float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, hh = { h.x, h.y, h.z };
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				bool inside = true;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(oo[i]) > hh[i]) inside = false;
					if (Math.Abs(dd[i]) < 1e-9f) { if (Math.Abs(oo[i]) > hh[i]) return false; continue; }
					float t1 = (-hh[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
					tmin = Math.Max(tmin, Math.Min(t1, t2));
					tmax = Math.Min(tmax, Math.Max(t1, t2));
				}
				if (inside || tmax < tmin || tmin < 0f) return false;
				dist = tmin;
				return true;
			}
			return false;
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a is BoxCollider && b is SphereCollider) return Overlap(b, a);
			if (a is SphereCollider s)
			{
				if (b is SphereCollider t) { Vector3 d = s.C - t.C; float r = s.R + t.R; return Dot(d, d) < r * r; }
				if (b is BoxCollider box)
				{
					Vector3 p = box.ToLocal(s.C), h = box.Half;
					var q = new Vector3(Math.Clamp(p.x, -h.x, h.x), Math.Clamp(p.y, -h.y, h.y), Math.Clamp(p.z, -h.z, h.z)) - p;
					return Dot(q, q) < s.R * s.R;
				}
			}
			if (a is BoxCollider x && b is BoxCollider y)
			{
				Vector3 d = x.C - y.C, e = x.WorldHalfExtents + y.WorldHalfExtents;
				return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
			}
			return false;
		}

		/// <summary>
		/// Sends only OnTriggerEnter, once per newly overlapping pair, with no OnTriggerStay or
		/// OnTriggerExit, and needs no Rigidbody, whereas Unity requires one on either collider for
		/// trigger events.
		/// </summary>
		internal static void CheckTriggers()
		{
			List<Collider> live = Live();
			var now = new HashSet<(Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (ReferenceEquals(a.go, b.go) || !(a.isTrigger || b.isTrigger) || !Overlap(a, b)) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b))) entered.Add((a, b));
				}
			touching = now;
			foreach (var (a, b) in entered)
			{
				if (a.go.activeInHierarchy) EngineHost.SendMessage(a.go, "OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
				if (b.go.activeInHierarchy) EngineHost.SendMessage(b.go, "OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
			}
		}

		internal static void Reset() { touching.Clear(); }
	}
}
