// Stand-in for NGUI's UIScrollView and UICenterOnChild: the scroll view moves at once, with no spring.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	/// <summary>Back to position 0.</summary>
	public void ResetPosition() { transform.localPosition = Vector3.zero; }
}

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;

	/// <summary>The scroll view above moves so that target is at its centre.</summary>
	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		Transform transView = transform;
		while (transView != null && transView.GetComponent<UIScrollView>() == null) transView = transView.parent;
		if (transView != null) transView.localPosition = transView.position - target.position;
	}
}
