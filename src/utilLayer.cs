/*
 * Extension method that sets the named layer on a transform's GameObject and, by recursion, on
 * every descendant.
 */
using UnityEngine;

public static class utilLayer
{
	public static void ChangeLayersRecursively(this Transform transTarget, string strLayerName)
	{
		transTarget.gameObject.layer = LayerMask.NameToLayer(strLayerName);
		foreach (Transform child in transTarget)
			child.ChangeLayersRecursively(strLayerName);
	}
}
