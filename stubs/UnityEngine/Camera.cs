// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Camera. It draws nothing; its projection is plain
// perspective maths over its transform, its field of view and the screen (or its target texture).
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public RenderTexture targetTexture { get; set; }

		/// <summary>The size in pixels of what the camera renders to: its target texture, else the screen.</summary>
		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

		/// <summary>Width divided by height of what the camera renders to.</summary>
		public float aspect => pixelHeight == 0 ? 1f : pixelWidth / (float)pixelHeight;

		/// <summary>The first enabled camera tagged "MainCamera" on an active object, else null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
					if (camera.isActiveAndEnabled && camera.gameObject.tag == "MainCamera")
						return camera;
				return null;
			}
		}

		float TanHalfFov => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

		/// <summary>x and y from 0 to 1 across the view (bottom left is 0,0); z is the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float depth = local.z;
			if (depth == 0f) depth = 1e-6f;
			float tan = TanHalfFov;
			return new Vector3(
				0.5f + 0.5f * local.x / (depth * tan * aspect),
				0.5f + 0.5f * local.y / (depth * tan),
				local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) =>
			new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

		/// <summary>The ray from the near clip plane through a screen point, away from the camera.</summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float tan = TanHalfFov;
			var local = new Vector3((pos.x / pixelWidth * 2f - 1f) * tan * aspect, (pos.y / pixelHeight * 2f - 1f) * tan, 1f);
			Vector3 direction = transform.rotation * local;
			return new Ray(transform.position + direction * nearClipPlane, direction);
		}
	}
}
