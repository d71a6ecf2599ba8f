/*
 * Main menu view. Each Show unloads the model and card atlas bundles held by ctrlRobotModelMgr and
 * ctrlAltasMgr, builds the localized logo, hint and buttons from DLC prefabs the first time, and
 * shows the new badge when any robot is new. Button handlers push the gallery, web or AR view only
 * while the animator is in SHNormal, and Escape opens the leave-game prompt.
 */
using UnityEngine;
 
public class ctrlViewGameMain : ctrlView
{
    public GameObject SprtNew;
    public GameObject SprtBackGround;
    private bool isLoadLanguageUI = false;
    private GameObject objLogo;
    private GameObject objStartARHint;
    private GameObject objBtnToWeb;
    private GameObject objBtnToGallery;

    /// <summary>
    /// Runs once per component, guarded by isLoadLanguageUI; any prefab that GetUIPrefab does not
    /// return is skipped.
    /// </summary>
    private void LoadLanguageUI()
    {
        if (isLoadLanguageUI)
        {
            return;
        }

        isLoadLanguageUI = true;
        GameObject objLanguageLogo = ptnSingleton<ctrlDLCUIMgr>.Instance.GetUIPrefab("Logo.unity3d:Logo");
        if (objLanguageLogo != null)
        {
            objLogo = GameObject.Instantiate(objLanguageLogo) as GameObject;
            objLogo.transform.name = "Logo";
            objLogo.transform.parent = SprtBackGround.transform;
            objLogo.transform.Reset();
            // The prefab root's world position becomes the local offset under SprtBackGround.
            objLogo.transform.localPosition = objLanguageLogo.transform.position;
        }

        GameObject objLanguageStartARHint = ptnSingleton<ctrlDLCUIMgr>.Instance.GetUIPrefab("StartARHint.unity3d:StartARHint");
        if (objLanguageStartARHint != null)
        {
            objStartARHint = GameObject.Instantiate(objLanguageStartARHint) as GameObject;
            objStartARHint.transform.name = "StartARHint";
            objStartARHint.transform.parent = SprtBackGround.transform;
            objStartARHint.transform.Reset();
            objStartARHint.transform.localPosition = objLanguageStartARHint.transform.position;
        }

		// isShowNewsIcon picks the news button prefab over the web one. Either way, the button is
		// stored in objBtnToWeb and calls OnClickWeb.
		if (utilURLs.isShowNewsIcon) {
			GameObject objLanguageBtnToWeb = ptnSingleton<ctrlDLCUIMgr>.Instance.GetUIPrefab ("BtnToNews.unity3d:BtnToNews");
			if (objLanguageBtnToWeb != null) {
				objBtnToWeb = GameObject.Instantiate (objLanguageBtnToWeb) as GameObject;
				objBtnToWeb.transform.name = "BtnToNews";
				objBtnToWeb.transform.parent = SprtBackGround.transform;
				objBtnToWeb.transform.Reset ();
				objBtnToWeb.transform.localPosition = objLanguageBtnToWeb.transform.position;
				UIButton btn = objBtnToWeb.GetComponent<UIButton> ();
				// NGUI finds the handler by method name, so renaming OnClickWeb or OnClickGallary
				// breaks these buttons with no compile error.
				EventDelegate onclick = new EventDelegate (this, "OnClickWeb");
				btn.onClick.Add (onclick);
			}
		} else {
			GameObject objLanguageBtnToWeb = ptnSingleton<ctrlDLCUIMgr>.Instance.GetUIPrefab ("BtnToWeb.unity3d:BtnToWeb");
			if (objLanguageBtnToWeb != null) {
				objBtnToWeb = GameObject.Instantiate (objLanguageBtnToWeb) as GameObject;
				objBtnToWeb.transform.name = "BtnToWeb";
				objBtnToWeb.transform.parent = SprtBackGround.transform;
				objBtnToWeb.transform.Reset ();
				objBtnToWeb.transform.localPosition = objLanguageBtnToWeb.transform.position;
				UIButton btn = objBtnToWeb.GetComponent<UIButton> ();
				EventDelegate onclick = new EventDelegate (this, "OnClickWeb");
				btn.onClick.Add (onclick);
			}
		}

        GameObject objLanguageBtnToGallery = ptnSingleton<ctrlDLCUIMgr>.Instance.GetUIPrefab("BtnToGallery.unity3d:BtnToGallery");
        if (objLanguageBtnToGallery != null)
        {
            objBtnToGallery = GameObject.Instantiate(objLanguageBtnToGallery) as GameObject;
            objBtnToGallery.transform.name = "BtnToGallery";
            objBtnToGallery.transform.parent = SprtBackGround.transform;
            objBtnToGallery.transform.Reset();
            objBtnToGallery.transform.localPosition = objLanguageBtnToGallery.transform.position;
            UIButton btn = objBtnToGallery.GetComponent<UIButton>();
            EventDelegate onclick = new EventDelegate(this, "OnClickGallary");
            btn.onClick.Add(onclick);
        }
    }

    public override void Show()
    {
        // Returning to the menu releases the bundles that the gallery detail view requested
        // through these same managers.
        ptnSingletonMono<ctrlRobotModelMgr>.Instance.UnloadAllModelAssetbundles();
        ptnSingleton<ctrlAltasMgr>.Instance.UnloadAllCardAtlasAssetbundles();

		// Called on every Show, but it builds the UI only the first time.
		LoadLanguageUI();

        IsActive = true;
        if (SprtNew != null)
        {
            // The badge shows when ctrlPlayerStateMgr reports any new robot; the detail view
            // clears the mark one robot at a time.
            SprtNew.SetActive(ptnSingletonMono<ctrlPlayerStateMgr>.Instance.IsAnyNewRobot());
        }
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        // The trigger is set only from the hidden states, so repeated Show calls do not stack
        // transitions.
        if (iState == utilConstNumber.SHDisapeared || iState == utilConstNumber.SHHide)
        {
            this.Animator.SetTrigger("tgrShow");
        }
    }

    public override void Hide()
    {
        IsActive = false;
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState == utilConstNumber.SHNormal || iState == utilConstNumber.SHShow)
        {
            this.Animator.SetTrigger("tgrHide");
        }
    }
    public override bool IsEnd()
    {
        return (this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == utilConstNumber.SHDisapeared);
    }
    public void OnClickGallary()
    {
        // Clicks during show or hide animations are ignored, so no view is pushed mid-transition.
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState != utilConstNumber.SHNormal)
        {
            return;
        }
        ptnSingletonMono<ctrlSoundMgr>.Instance.Play(ptnSingletonMono<ctrlSoundMgr>.Instance.ACBtnConfirmClick, false);
        FrameOwner.PushView((FrameOwner as ctrlFreamGame).ViewGallary);
    }
    public void OnClickAR()
    {
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState != utilConstNumber.SHNormal)
        {
            return;
        }
        // The AR button plays the scan sound rather than the confirm click used by the other
        // buttons.
        ptnSingletonMono<ctrlSoundMgr>.Instance.Play(ptnSingletonMono<ctrlSoundMgr>.Instance.ACScan, false);
        FrameOwner.PushView((FrameOwner as ctrlFreamGame).ViewAR);
    }
    public void OnClickWeb()
    {
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState != utilConstNumber.SHNormal)
        {
            return;
        }
        ptnSingletonMono<ctrlSoundMgr>.Instance.Play(ptnSingletonMono<ctrlSoundMgr>.Instance.ACBtnConfirmClick, false);
        FrameOwner.PushView((FrameOwner as ctrlFreamGame).ViewWeb);
    }
    public void Update()
    {
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState == utilConstNumber.SHNormal)
        {
            // Escape is ignored while the leave-game prompt is open, so a press that closes it does
            // not push it again.
            if (!(FrameOwner as ctrlFreamGame).ViewLeaveGame.gameObject.activeSelf)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // IsActive is cleared before the prompt is pushed with PushViewNoHidePrevious.
                    IsActive = false;
                    FrameOwner.PushViewNoHidePrevious((FrameOwner as ctrlFreamGame).ViewLeaveGame, 0f);
                }
            }
        }
    }
}
