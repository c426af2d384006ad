// Stand-in for UnityEngine's Collider, SphereCollider, BoxCollider and Rigidbody (engine not available here; no simulation).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal Vector3 WorldCenter(Vector3 center) { return transform.TransformPoint(center); }
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }

		internal Vector3 C { get { return WorldCenter(center); } }
		internal float R
		{
			get { Vector3 s = transform.lossyScale; return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z))); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }

		internal Vector3 C { get { return WorldCenter(center); } }
		internal Vector3 Half
		{
			get { Vector3 s = Transform.Scale(size, transform.lossyScale); return new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)) * 0.5f; }
		}
		internal Vector3 ToLocal(Vector3 world) { return Transform.RotateVec(Transform.Inverse(transform.rotation), world - C); }
		internal Vector3 DirToLocal(Vector3 dir) { return Transform.RotateVec(Transform.Inverse(transform.rotation), dir); }
		internal Vector3 WorldHalfExtents
		{
			get
			{
				Quaternion q = transform.rotation;
				Vector3 h = Half, x = Transform.RotateVec(q, new Vector3(h.x, 0, 0)), y = Transform.RotateVec(q, new Vector3(0, h.y, 0)), z = Transform.RotateVec(q, new Vector3(0, 0, h.z));
				return new Vector3(Abs(x.x) + Abs(y.x) + Abs(z.x), Abs(x.y) + Abs(y.y) + Abs(z.y), Abs(x.z) + Abs(y.z) + Abs(z.z));
			}
		}
		static float Abs(float v) { return System.Math.Abs(v); }
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// This does nothing, whereas in Unity a sleeping rigidbody stops being simulated until it
		/// is woken.
		/// </summary>
		public void Sleep() { }
	}
}
