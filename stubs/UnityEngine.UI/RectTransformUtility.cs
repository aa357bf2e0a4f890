// Stand-in for Unity's UI maths (UnityEngine.RectTransformUtility): screen points to points on a RectTransform's
// plane, as plain maths over the transform and the camera. Without a camera (an overlay canvas) screen and world
// x/y are the same.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		/// <summary>Where the ray through <paramref name="screenPoint"/> meets the plane of <paramref name="rect"/>, in
		/// world space; false when the ray runs parallel to the plane.</summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			Vector3 origin;
			Vector3 direction;
			if (cam == null)
			{
				origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
				direction = Vector3.forward;
			}
			else
			{
				Ray ray = cam.ScreenPointToRay(screenPoint);
				origin = ray.origin;
				direction = ray.direction;
			}
			Vector3 normal = rect.rotation * Vector3.forward;
			float along = Vector3.Dot(normal, direction);
			if (Mathf.Abs(along) < 1e-6f)
			{
				worldPoint = Vector3.zero;
				return false;
			}
			float distance = Vector3.Dot(normal, rect.position - origin) / along;
			worldPoint = origin + direction * distance;
			return true;
		}

		/// <summary>The point of the rect's plane under <paramref name="screenPoint"/>, in the rect's local space.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 worldPoint))
				return false;
			Vector3 local = rect.InverseTransformPoint(worldPoint);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}

		/// <summary>Whether <paramref name="screenPoint"/> falls inside the rect.</summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 localPoint) && rect.rect.Contains(localPoint);
		}
	}
}
