/*
 * Show fires tgrShow only from Disappeared or Hide, and Hide fires tgrHide only from Normal or
 * Show; IsEnd holds once Disappeared is reached. Later calls PopViewNoShowPrevious on the frame,
 * then CheckAssetUpdate on its loading view.
 */
using UnityEngine;

/// <summary>
/// Offers the newer app version in the store, or goes on with the resource download.
/// </summary>
public class ctrlViewCheckNewVersion : ctrlView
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

	public void OnClickUpdate()
	{
		Application.OpenURL(utilURLs.UrlNewVersion);
	}

	public void OnClickLater()
	{
		// While the view is animating in or out, clicks on Later are ignored.
		if(Animator.GetCurrentAnimatorStateInfo(0).fullPathHash != utilConstNumber.SHNormal)
			return;

		FrameOwner.PopViewNoShowPrevious();
		((ctrlFreamGame)FrameOwner).ViewLoading.CheckAssetUpdate();
	}
}
