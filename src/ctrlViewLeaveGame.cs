/*
 * Quit-confirmation view that builds its prompt from a prefab and binds the prompt's buttons on
 * first show, and animates in and out through tgrShow and tgrHide. Yes quits the application. No,
 * Back or Escape pops this view without reshowing the previous one and marks the game's main view
 * active again. Input counts only while the animator is in the Normal state.
 */
using UnityEngine;

public class ctrlViewLeaveGame : ctrlView 
{
	private bool isLoadLanguageUI = false;
	GameObject objLeaveUI = null;

	void LoadLanguageUI()
	{
		if(isLoadLanguageUI) return;
		isLoadLanguageUI = true;
		
		GameObject UIPrefab = ptnSingleton<ctrlDLCUIMgr>.Instance.GetUIPrefab("LeaveUI.unity3d:LeaveUI");
		if(UIPrefab != null)
		{
			objLeaveUI = (GameObject)GameObject.Instantiate(UIPrefab);
			objLeaveUI.transform.name = "LeaveUI";
			
			objLeaveUI.transform.parent = this.transform;
			objLeaveUI.transform.Reset();
			objLeaveUI.transform.localPosition = UIPrefab.transform.position;
			
			// Buttons are bound by the order they are found in the hierarchy: the first gets
			// OnClickYes and the second OnClickNo, so the prefab needs at least two UIButtons in
			// that order.
			var aryButtons = objLeaveUI.GetComponentsInChildren<UIButton>();
			
			// EventDelegate names the method as a string, so renaming OnClickYes or OnClickNo
			// breaks the binding without a compile error.
			aryButtons[0].onClick.Add(new EventDelegate(this, "OnClickYes"));
			aryButtons[1].onClick.Add(new EventDelegate(this, "OnClickNo"));
		}
	}
	
	public override void Show()
	{
		LoadLanguageUI();
		IsActive = true;
		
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

	public void OnClickYes()
	{
		if(m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash != utilConstNumber.SHNormal)
			return;
		
		ptnSingletonMono<ctrlSoundMgr>.Instance.Play(ptnSingletonMono<ctrlSoundMgr>.Instance.ACBtnCancelClick, false);
		Application.Quit ();
	}

	public void OnClickNo()
	{
		if(m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash != utilConstNumber.SHNormal)
			return;

		ptnSingletonMono<ctrlSoundMgr>.Instance.Play(ptnSingletonMono<ctrlSoundMgr>.Instance.ACBtnCancelClick, false);
		FrameOwner.PopViewNoShowPrevious();
		((ctrlFreamGame)FrameOwner).ViewGameMain.IsActive = true;
	}

	public override void OnClickPrevious ()
	{
		// The cancel sound plays before the state check, so it sounds even when the pop is
		// skipped.
		ptnSingletonMono<ctrlSoundMgr>.Instance.Play(ptnSingletonMono<ctrlSoundMgr>.Instance.ACBtnCancelClick, false);
		
		int iAni = m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni != utilConstNumber.SHNormal)
			return;
		
		FrameOwner.PopViewNoShowPrevious();
		((ctrlFreamGame)FrameOwner).ViewGameMain.IsActive = true;
	}

	public void Update()
	{
		int iAni = Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		// GetKeyDown is true only on the frame the key goes down, so a held key closes the prompt
		// once.
		if(iAni != utilConstNumber.SHNormal) 
			return;
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickPrevious();
		}

	}
}
