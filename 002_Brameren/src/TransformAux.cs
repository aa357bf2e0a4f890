/*
 * Reparents a transform without keeping its world pose, then resets its local position, rotation
 * and scale to identity so it sits exactly on the parent.
 */
using UnityEngine;

public static class TransformAux
{
	public static void SnapToParent(this Transform self, Transform parent)
	{
		self.SetParent(parent, false);
		self.localPosition=Vector3.zero;
		self.localRotation=Quaternion.identity;
		self.localScale=Vector3.one;
	}
}
