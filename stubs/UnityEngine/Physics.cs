// Stand-in for UnityEngine (Unity is the host and is not rebuilt): 3D physics queries. A ray hits the active box
// colliders on the layers of its mask that it passes through (plain maths over each box in its object's space).
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get => m_Origin; set => m_Origin = value; }
		public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
		public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public float distance { get; set; }
		public Vector3 point { get; set; }
	}

	public class Collider : Component
	{
		/// <summary>The distance along the ray to where it enters the collider; false when it misses it or starts
		/// inside it (as in Unity, a ray doesn't hit a collider it starts in).</summary>
		internal virtual bool Raycast(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}
	}

	/// <summary>A box of <see cref="size"/> around <see cref="center"/>, in its object's space.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>The ray is taken into the object's space, where the box's faces are slabs along the axes; a point
		/// moves along the local ray as along the world one, so the distance stays the world's.</summary>
		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = center - size * 0.5f;
			Vector3 max = center + size * 0.5f;
			float[] origin = { o.x, o.y, o.z }, direction = { d.x, d.y, d.z }, low = { min.x, min.y, min.z }, high = { max.x, max.y, max.z };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				if (direction[axis] == 0f)
				{
					if (origin[axis] < low[axis] || origin[axis] > high[axis])
						far = float.NegativeInfinity;
					continue;
				}
				float t1 = (low[axis] - origin[axis]) / direction[axis];
				float t2 = (high[axis] - origin[axis]) / direction[axis];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			distance = near;
			return near >= 0f && near <= far;
		}
	}

	public static class Physics
	{
		/// <summary>The nearest collider that the ray enters within <paramref name="maxDistance"/>, on a layer of
		/// <paramref name="layerMask"/>, of the active objects of the loaded scenes.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out float distance)
					&& distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
					hitInfo = new RaycastHit { collider = collider, distance = distance, point = ray.GetPoint(distance) };
			}
			return hitInfo.collider != null;
		}
	}
}
