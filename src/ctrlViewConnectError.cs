using UnityEngine;
using System.Collections;

/// <summary>
/// Shown when the content server cannot be reached. Retry runs the check again.
/// </summary>
public class ctrlViewConnectError : ctrlView
{
	public override void Show()
	{
		IsActive = true;

		int iAni = Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni == utilConstNumber.SHDisapeared || 
			iAni == utilConstNumber.SHHide)
		{
			Animator.SetTrigger("tgrShow");
		}
	}

	public override void Hide()
	{
		IsActive = false;

		int iAni = Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni == utilConstNumber.SHNormal || 
			iAni == utilConstNumber.SHShow)
		{
			Animator.SetTrigger("tgrHide");
		}
	}

	public override bool IsEnd()
	{
		return Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == utilConstNumber.SHDisapeared;
	}

	public void OnClickRetry()
	{
		// Only in the Normal state, since the pop hides only a view in that state.
		if(Animator.GetCurrentAnimatorStateInfo(0).fullPathHash != utilConstNumber.SHNormal)
			return;

		FrameOwner.PopViewNoShowPrevious();
		FrameOwner.StartCoroutine(_Retry());
	}

	private IEnumerator _Retry()
	{
		// A check that fails again pushes this view, which shows only once its hide has ended.
		while(gameObject.activeSelf)
			yield return null;

		// The loading view is still shown when the version file failed, and hidden when a
		// resource download failed.
		ctrlViewLoading viewLoading = ((ctrlFreamGame)FrameOwner).ViewLoading;
		if(viewLoading.gameObject.activeSelf)
			viewLoading.CheckUpdate();
		else
			FrameOwner.PushView(viewLoading);
	}
}
