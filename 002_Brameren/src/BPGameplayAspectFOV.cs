/*
 * Sets the camera's field of view when its aspect ratio changes, using the first fovs entry whose
 * minAspect is at most that aspect, or else the last entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BPGameplayAspectFOV : MonoBehaviour
{
	[Serializable]
	public class AspectFOV
	{
		public float minAspect;
		public float fov;
	}

	public Camera _camera;
	public List<AspectFOV> fovs = new List<AspectFOV>();
	float cachedAspect;

	// Loop 
	private void Update ()
	{
		float aspect = _camera.aspect;
		if (aspect != cachedAspect) {
			cachedAspect = aspect;
			for (int i = 0; i < fovs.Count; i++) {
				if (fovs [i].minAspect <= aspect || i == fovs.Count - 1) {
					_camera.fieldOfView = fovs [i].fov;
					break;
				}
			}
		}

	}
}
