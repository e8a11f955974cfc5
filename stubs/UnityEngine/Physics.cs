// Stand-in for the engine's colliders and rays (UnityEngine): Collider.Raycast hits the collider's box (BoxCollider:
// its center and size; MeshCollider: a unit box) in the object's own space, scaled and turned with it.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	/// <summary>
	/// In this stub a hit fills only point and normal; Unity's RaycastHit also gives distance,
	/// collider and more.
	/// </summary>
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collider : Component
	{
		internal virtual Vector3 boxCenter { get { return Vector3.zero; } }
		internal virtual Vector3 boxSize { get { return Vector3.one; } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!gameObject.activeInHierarchy)
			{
				return false;
			}
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin);
			Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = boxCenter - boxSize / 2f;
			Vector3 max = boxCenter + boxSize / 2f;
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
				float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
				float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (Math.Abs(di) < 1e-9f)
				{
					if (oi < lo || oi > hi)
					{
						return false;
					}
					continue;
				}
				float t1 = (lo - oi) / di;
				float t2 = (hi - oi) / di;
				if (Math.Min(t1, t2) > enter)
				{
					enter = Math.Min(t1, t2);
					axis = i;
				}
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			if (axis < 0 || enter > exit || enter < 0f)
			{
				return false;
			}
			Vector3 point = t.TransformPoint(o + d * enter);
			float distance = (point - ray.origin).magnitude;
			if (distance > maxDistance)
			{
				return false;
			}
			float sign = (axis == 0 ? d.x : axis == 1 ? d.y : d.z) > 0f ? -1f : 1f;
			Vector3 normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
			hitInfo.point = point;
			hitInfo.normal = (t.rotation * normal).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 boxCenter { get { return center; } }
		internal override Vector3 boxSize { get { return size; } }
	}

	/// <summary>
	/// In this stub it is hit as the unit box around its origin, not as its mesh the way Unity's
	/// MeshCollider is.
	/// </summary>
	public class MeshCollider : Collider
	{
	}
}
