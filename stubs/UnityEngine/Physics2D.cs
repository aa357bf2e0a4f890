// Stand-in for UnityEngine (Unity is the host and is not rebuilt): 2D physics queries. No 2D colliders exist in this
// world, so a ray hits nothing (the hit's collider is null).
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public float fraction { get; set; }
	}

	public class Collider2D : Behaviour { }

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default;
	}
}
