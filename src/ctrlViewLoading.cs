/*
 * Loading view that checks for updates each time it is shown. It syncs the version file, then
 * either opens a new-version prompt or downloads changed resource files one by one while growing a
 * progress bar. After the downloads it reloads settings, loads the DLC UI, initialises the gallery
 * view and replaces itself with the start view; a sync error pushes the connect-error view
 * instead. IsUpdated turns true just before that replacement, and Skip takes the same end path
 * without downloading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ctrlViewLoading : ctrlView 
{
	public UISprite UISignSprite = null;
	public UISprite UILoadingBar = null;
	public UISprite UILoadingBarLeft = null;
	public UISprite UILoadingBarRight = null;
	public UISprite UILoadingBarSet = null;

	// Current Length == Orig Length
	protected float m_fBarOrigLength = 0f;

	// Update File
	protected bool m_bIsUpdated = false;
	public bool IsUpdated { get { return m_bIsUpdated; } }

	public UILabel uiLableDownloadInfo;

	#region Override Func
	
	public void Start()
	{
		if(UILoadingBar != null)
		{
			// The bar's design width is kept here because _CheckAssetUpdate resets the width to 0
			// and scales later widths from this value.
			m_fBarOrigLength = UILoadingBar.width;
		}
		UILoadingBar.gameObject.SetActive(false);
		UILoadingBarLeft.gameObject.SetActive(false);
		UILoadingBarRight.gameObject.SetActive(false);
				
		if(utilNames.GetSystemLanguage == SystemLanguage.ChineseTraditional)
			UISignSprite.spriteName = "hr_app_ar2_01a_tw";
	}

	public override void Show()
	{
		IsActive = true;

		int iAni = m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni == utilConstNumber.SHDisapeared || 
			iAni == utilConstNumber.SHHide)
		{
			m_Animator.SetTrigger("tgrShow");
		}

		CheckUpdate();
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

	#endregion
	
	public void CheckUpdate()
	{
		StartCoroutine(_CheckUpdate());
	}

	public void CheckAssetUpdate()
	{
		StartCoroutine(_CheckAssetUpdate());
	}

	public void Skip()
	{
		// Same finishing steps as the end of _CheckAssetUpdate, without the downloads or the
		// one-second pause.
		ptnSingletonMono<ctrlRobotVersionMgr>.Instance.ReloadSetting();
		ptnSingleton<ctrlDLCUIMgr>.Instance.LoadUI();
		((ctrlFreamGame)FrameOwner).ViewGallary.Init();
		m_bIsUpdated = true;
		FrameOwner.PushViewAndRemoveLast(((ctrlFreamGame)FrameOwner).ViewGameStart);
	}

	protected IEnumerator _CheckGallary()
	{
		while(!((ctrlFreamGame)FrameOwner).ViewGallary.UICreated)
		{
			yield return new WaitForEndOfFrame();
		}
		((ctrlFreamGame)FrameOwner).ViewGallary.gameObject.SetActive(false);
		
		m_bIsUpdated = true;
		FrameOwner.PushViewAndRemoveLast(((ctrlFreamGame)FrameOwner).ViewGameStart);
	}

	protected IEnumerator _CheckUpdate()
	{
		yield return StartCoroutine(ptnSingletonMono<ctrlDLCMgr>.Instance.SyncVersionFile());
		
		// A non-empty error other than that one message stops the flow. The error view is pushed
		// over this one, which stays on the stack.
		if(ptnSingletonMono<ctrlDLCMgr>.Instance.ErrorMsg != string.Empty && ptnSingletonMono<ctrlDLCMgr>.Instance.ErrorMsg != "Old Version File Correct")
		{
			IsActive = false;
			FrameOwner.PushViewNoHidePrevious(((ctrlFreamGame)FrameOwner).ViewConnectError);
			yield break;
		}
		
		
		
		// With a new version the flow stops here and the asset download does not run.
		if(utilURLs.isHaveNewVersion)
		{
			FrameOwner.PushViewNoHidePrevious(((ctrlFreamGame)FrameOwner).ViewCheckNewVersion);
			
			// You should go to store to download new version.
		}
		else
		{
			StartCoroutine(_CheckAssetUpdate());
		}
	}

	protected IEnumerator _CheckAssetUpdate()
	{
		// Show起始畫面和讀取bar
		UILoadingBarLeft.gameObject.SetActive(true);
		UILoadingBar.width = 0;
		UILoadingBar.gameObject.SetActive(true);
		
		// For download
		Debug.Log("[ctrlViewLoading] ResNumNeedUpdate: " + ptnSingletonMono<ctrlDLCMgr>.Instance.ResNumNeedUpdate.ToString());
		// With nothing to download the loop still runs 30 steps, each waiting one TimeOneFrame
		// (1/30 s), so the bar fills over about one second.
		int iNeedUpdate = ptnSingletonMono<ctrlDLCMgr>.Instance.ResNumNeedUpdate != 0 ? ptnSingletonMono<ctrlDLCMgr>.Instance.ResNumNeedUpdate : 30;
		int iCurWork = 0;
		while(iCurWork < iNeedUpdate)
		{
			// More files need download
			if(ptnSingletonMono<ctrlDLCMgr>.Instance.ResNumNeedUpdate != 0)
			{
				yield return StartCoroutine(ptnSingletonMono<ctrlDLCMgr>.Instance.SyncResourceFile(iCurWork));
				if(ptnSingletonMono<ctrlDLCMgr>.Instance.ErrorMsg != string.Empty)
				{
					IsActive = false;
					// Unlike the version-file error, a failed file download replaces this view
					// instead of stacking the error view over it.
					FrameOwner.PushViewAndRemoveLast(((ctrlFreamGame)FrameOwner).ViewConnectError);
					yield break;
				}
			
				uiLableDownloadInfo.text = "( " + (iCurWork+1).ToString() + " / " + iNeedUpdate.ToString() + " )";
			}
			else
			{
				uiLableDownloadInfo.text = "Loading...";
				yield return new WaitForSeconds(utilConstNumber.TimeOneFrame);
			}

			// The width is scaled as a float by the finished steps, then truncated: with an
			// original width of 400 and 30 steps, step one gives 13 (400*1/30 = 13.33) and step 30
			// gives 400.
			UILoadingBar.width = (int)(m_fBarOrigLength * (iCurWork+1)/iNeedUpdate);
			iCurWork++;
		}
		
		ptnSingletonMono<ctrlRobotVersionMgr>.Instance.ReloadSetting();
		ptnSingleton<ctrlDLCUIMgr>.Instance.LoadUI();
		((ctrlFreamGame)FrameOwner).ViewGallary.Init();
		
		UILoadingBarRight.gameObject.SetActive(true);
		yield return new WaitForSeconds(utilConstNumber.DefaultWaitingTime);
		m_bIsUpdated = true;
		FrameOwner.PushViewAndRemoveLast(((ctrlFreamGame)FrameOwner).ViewGameStart);
	}
}
