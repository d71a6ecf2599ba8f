/*
 * Start-screen view that instantiates a logo prefab under UIparent the first time it is shown. It
 * moves between hidden and visible by firing animator triggers only from states where they apply.
 * Its enter button works only in the Normal state and replaces this view with the game's main
 * view.
 */
using UnityEngine;

public class ctrlViewGameStart : ctrlView 
{
	public GameObject UIparent;
	public UILabel version;

	private bool isLoadLanguageUI = false;
	GameObject objLogo = null;

	public override void Show()
	{
		version.text = "V 1.05." + utilURLs.AssetVersion;
		
		LoadLanguageUI();
		IsActive = true;

		// The trigger fires only from Disappeared or Hide, so repeated Show calls during Show or
		// Normal do not queue an extra tgrShow.
		int iAni = m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni == utilConstNumber.SHDisapeared || 
			iAni == utilConstNumber.SHHide)
		{
			m_Animator.SetTrigger("tgrShow");
		}
	}

	public override void Hide()
	{
		IsActive = false;

		int iAni = m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni == utilConstNumber.SHNormal || 
			iAni == utilConstNumber.SHShow)
		{
			m_Animator.SetTrigger("tgrHide");
		}
	}

	public override bool IsEnd()
	{
		return m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == utilConstNumber.SHDisapeared;
	}

	void LoadLanguageUI()
	{
		// The flag is set before the prefab lookup, so a missing prefab is not looked up again on
		// later shows.
		if(isLoadLanguageUI) return;
		isLoadLanguageUI = true;
		
		GameObject UIPrefab = ptnSingleton<ctrlDLCUIMgr>.Instance.GetUIPrefab("Logo.unity3d:Logo");
		if(UIPrefab != null)
		{
			objLogo = GameObject.Instantiate(UIPrefab) as GameObject;
			objLogo.transform.name = "Logo";

			objLogo.transform.parent = UIparent.transform;
			objLogo.transform.Reset();
			// The prefab's stored position becomes the logo's offset under UIparent.
			objLogo.transform.localPosition = UIPrefab.transform.position;
		}
	}

	public void OnClickEnter()
	{
		if(m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash != utilConstNumber.SHNormal)
			return;
		
		ptnSingletonMono<ctrlSoundMgr>.Instance.Play(ptnSingletonMono<ctrlSoundMgr>.Instance.ACBtnConfirmClick, false);
		FrameOwner.PushViewAndRemoveLast(((ctrlFreamGame)FrameOwner).ViewGameMain);
	}
}
