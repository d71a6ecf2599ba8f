/*
 * Sets a transform's local position, rotation and scale back to their identity values.
 */
using UnityEngine;

public static class extTransform
{
	public static void Reset(this Transform transTarget)
	{
		transTarget.localPosition = Vector3.zero;
		transTarget.localRotation = Quaternion.identity;
		transTarget.localScale = Vector3.one;
	}
}
