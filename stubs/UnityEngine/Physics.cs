// Stand-in for UnityEngine (Unity is the host and is not rebuilt): 3D physics queries. No colliders exist in this
// world, so a ray hits nothing.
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

	public class Collider : Component { }

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			return false;
		}
	}
}
