/*
 * Builds and drives a scrollable gallery of robot icons grouped by robot version. Init loads the
 * icon prefab; LoadLanguageUI then creates the DLC logo and one version bar per file in the
 * RobotVersion folder, and _CreateUI lays out each entry of ctrlRobotVersionMgr.ListRobotVersions
 * as a bar followed by a three-column icon grid, pairing bars and versions by index. Show plays
 * the show animation and refreshes every icon's state. Clicking an icon reaches OnClickDetail
 * through an NGUI EventDelegate, which hands the robot id to the detail view and pushes that view.
 * Input is acted on only while the animator is in the SHNormal state.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class ctrlViewGallary : ctrlView
{
	/// <summary>
	/// Vertical layout in SvRobots local units: the first version bar sits at Y 225, and its first
	/// icon row sits 142 below the bar.
	/// </summary>
	private const float fVersionBarStartY = 225.0f;
	private const float fVersionBarToIcon = -142.0f;
	
	/// <summary>
	/// Icon grid: columns at X -210, 0 and 210, with rows 200 apart going down.
	/// </summary>
	protected const float fIconStartX = -210.0f;
	protected const float fIconOffsetX = 210.0f;
	protected const float fIconOffsetY = -200.0f;
	
    public GameObject SprtFrame;
    public GameObject SvRobots;

    protected GameObject m_gobjRobotIconPrefab;

    protected List<GameObject> m_listTab = new List<GameObject>();

	/// <summary>
	/// Grid row of the icon placed most recently within the version being laid out; it is reset to
	/// 0 for each version.
	/// </summary>
	private int rowCount;

    protected List<GameObject> m_listLogo = new List<GameObject>();
    /// <summary>
    /// One list of icon objects per version, in ListRobotVersions order, so SwitchVersion and
    /// _RefreshRobotIcons can walk them by version index.
    /// </summary>
    protected List<List<GameObject>> m_listRobotIcons = new List<List<GameObject>>();
    /// <summary>
    /// Starts at -1, which matches no version index, so the first SwitchVersion call always does
    /// its work.
    /// </summary>
    protected int m_iCurVersion = -1;

    public bool UICreated = false;
	private bool isLoadLanguageUI = false;
    private GameObject objGalleryLogo;

    /// <summary>
    /// Version bars in the order their files were listed; _CreateUI positions versionBar[j] for
    /// version j, so this list needs at least as many entries as there are versions.
    /// </summary>
    private List<GameObject> versionBar = new List<GameObject>();

    /// <summary>
    /// Guarded by isLoadLanguageUI, so the prefabs are instantiated at most once even if Init runs
    /// again.
    /// </summary>
    private void LoadLanguageUI()
    {
        if (isLoadLanguageUI)
        {
            return;
        }

        isLoadLanguageUI = true;
        GameObject objLanguageGallery = ptnSingleton<ctrlDLCUIMgr>.Instance.GetUIPrefab("GallaryLogo.unity3d:GallaryLogo");
        if (objLanguageGallery != null)
        {
            objGalleryLogo = GameObject.Instantiate(objLanguageGallery) as GameObject;
            objGalleryLogo.transform.name = "GallaryLogo";
            objGalleryLogo.transform.parent = SvRobots.transform;
            objGalleryLogo.transform.Reset();
            // The prefab root's world position is reused as the local offset under SvRobots, so
            // each language prefab carries its own placement.
            objGalleryLogo.transform.localPosition = objLanguageGallery.transform.position;
            m_listLogo.Add(objGalleryLogo);
        }
        // Each file found here yields one version bar, and its name without the extension picks
        // the prefab: a file named v1.json would load GallaryRobodex_v1.
        var files = Directory.GetFiles(utilURLs.FolderDLCCommon + "RobotVersion/");
        for (var i = 0; i < files.Length; i++)
        {
            // Unity writes a .meta file beside each asset; skipping them keeps one bar per real
            // file.
            if (files[i].Contains(".meta"))
            {
                continue;
            }
            var fileName = "GallaryRobodex.unity3d:GallaryRobodex_" + Path.GetFileNameWithoutExtension(files[i]);
            GameObject objLanguageGalleryDex = ptnSingleton<ctrlDLCUIMgr>.Instance.GetUIPrefab(fileName);
            if (objLanguageGalleryDex != null)
            {
                GameObject obj = GameObject.Instantiate(objLanguageGalleryDex) as GameObject;
				obj.transform.name = "GallaryRobodex";
				obj.transform.parent = SvRobots.transform;
				obj.transform.Reset();
                obj.transform.localPosition = objLanguageGalleryDex.transform.position;
                versionBar.Add(obj);
            }
        }
    }

    /// <summary>
    /// The show trigger is set only from the hidden or disappeared states, so calling Show
    /// mid-animation does not queue a second transition.
    /// </summary>
    public override void Show()
    {
        IsActive = true;
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState == utilConstNumber.SHDisapeared || iState == utilConstNumber.SHHide)
        {
            this.Animator.SetTrigger("tgrShow");
        }

        // Icons are refreshed on every Show so that registrations made since the last visit
        // appear.
        _RefreshRobotIcons();
    }
    public override void Hide()
    {
        IsActive = false;
        // Mirrors Show: the hide trigger is set only while the view is shown or showing.
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState == utilConstNumber.SHNormal || iState == utilConstNumber.SHShow)
        {
            this.Animator.SetTrigger("tgrHide");
        }
    }
    /// <summary>
    /// True once the animator has reached the disappeared state, meaning the hide animation has
    /// finished.
    /// </summary>
    public override bool IsEnd()
    {
        return (this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == utilConstNumber.SHDisapeared);
    }

    /// <summary>
    /// Order matters: the prefab must be loaded and the version bars created before _CreateUI
    /// instantiates icons and positions the versionBar entries.
    /// </summary>
    public void Init()
    {
        m_gobjRobotIconPrefab = Resources.Load("UI/UIGallery/SprtRobotIcon") as GameObject;
		LoadLanguageUI();
        _CreateUI();
    }
    /// <summary>
    /// Called by each icon's button through the EventDelegate built in _CreateUI, with that icon as
    /// the argument. Clicks during show or hide animations are ignored.
    /// </summary>
    public void OnClickDetail(ctrlSprtRobotIcon targetRobot)
    {
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState != utilConstNumber.SHNormal)
        {
            return;
        }
        // Unregistered robots open only when utilURLs.isReviewState is set; otherwise the click
        // does nothing, not even the sound.
        if (targetRobot.IsRegistered||utilURLs.isReviewState)
        {
            ptnSingletonMono<ctrlSoundMgr>.Instance.Play(ptnSingletonMono<ctrlSoundMgr>.Instance.ACBtnConfirmClick, false);
            (FrameOwner as ctrlFreamGame).ViewGallaryDetail.RobotID = targetRobot.RobotId;
            // RobotID is set before PushView so the detail view already has the id its Show reads.
            FrameOwner.PushView((FrameOwner as ctrlFreamGame).ViewGallaryDetail);
        }
    }
    /// <summary>
    /// Clears the lists and fills m_listRobotIcons with one list per version. Example, a version
    /// with four icons starting at fVBarY 225: the bar sits at 225; icons 0 to 2 sit at Y 83 (X
    /// -210, 0, 210); icon 3 starts row 1 at Y -117, X -210; the next bar lands at -117 - 171 =
    /// -288.
    /// </summary>
    protected void _CreateUI()
    {
        m_listTab.Clear();
        m_listLogo.Clear();
        m_listRobotIcons.Clear();

        float fVBarY = fVersionBarStartY;
        for (int j = 0; j < ptnSingletonMono<ctrlRobotVersionMgr>.Instance.ListRobotVersions.Count; ++j)
        {
            jsonRobotVersion pVersion = ptnSingletonMono<ctrlRobotVersionMgr>.Instance.ListRobotVersions[j];
            // Bar j must exist in versionBar; an index past its end throws.
            versionBar[j].transform.localPosition = new Vector3(0f, fVBarY);
            fVBarY += fVersionBarToIcon;
				
			rowCount = 0;
            List<GameObject> listRobots = new List<GameObject>();
            for (int i = 0; i < pVersion.ListRobots.Count; ++i)
            {
                jsonRobot pRobot = pVersion.ListRobots[i];
				// When this flag is set, robots absent from ctrlDLCMgr.robotNameList are skipped.
				// Positions use listRobots.Count, so the remaining icons close up with no gaps.
				if (utilURLs.isReviewState && !ptnSingletonMono<ctrlDLCMgr>.Instance.robotNameList.Contains(pRobot.RobotId))
				{
					continue;
				}
                GameObject obj = GameObject.Instantiate(m_gobjRobotIconPrefab) as GameObject;
                ctrlReplaceByAssetBundle replaceByAssetBundle = obj.GetComponent<ctrlReplaceByAssetBundle>();
                if (replaceByAssetBundle != null)
                {
                    replaceByAssetBundle.enabled = false;
                }
                obj.transform.name = pRobot.RobotId;
                obj.transform.parent = SvRobots.transform;
                obj.transform.Reset();
				// The column is the icon's index modulo 3: indexes 0, 1 and 2 give X -210, 0 and
				// 210, and index 3 wraps back to -210.
				float fX = fIconStartX + (listRobots.Count % 3) * fIconOffsetX;
				// The row changes when index / 3 differs from rowCount: index 0 stays on the bar's
				// first row, index 3 moves down 200, and index 6 moves down another 200.
				if (rowCount != listRobots.Count / 3)
				{
					rowCount = listRobots.Count / 3;
					fVBarY += fIconOffsetY;
				}
				obj.transform.localPosition = new Vector3(fX, fVBarY);
                ctrlSprtRobotIcon SprtRobotIcon = obj.GetComponent<ctrlSprtRobotIcon>();
                SprtRobotIcon.SetRobotID(pVersion.Version, pRobot.RobotId);
                UIButton btn = obj.GetComponent<UIButton>();
                // NGUI resolves the target by method name, so renaming OnClickDetail breaks every
                // icon click; parameters[0] binds this icon as the argument.
                EventDelegate onclick = new EventDelegate(this, "OnClickDetail");
                onclick.parameters[0] = new EventDelegate.Parameter(SprtRobotIcon);

                btn.onClick.Add(onclick);

                listRobots.Add(obj);
            }
            // Leaves 171 units between the last icon row and the next bar. A version with no icons
            // still moves Y down 142 + 171 = 313.
            fVBarY = fVBarY + -71.0f + -100.0f;
            m_listRobotIcons.Add(listRobots);
        }

        UICreated = true;
    }
    /// <summary>
    /// Shows only the selected version's logo and icons and tints its tab white while the others
    /// turn grey. Repeated calls with the same index do nothing.
    /// </summary>
    public void SwitchVersion(int iSelRobotVersion)
    {
        if (m_iCurVersion == iSelRobotVersion)
        {
            return;
        }
        UIScrollView scv = SvRobots.GetComponent<UIScrollView>();
        // The scroll position is reset first so the newly shown content starts from the reset
        // position.
        scv.ResetPosition();

        // m_listTab, m_listLogo and m_listRobotIcons are all indexed by version, so each needs an
        // entry for every version in ListRobotVersions.
        for (int i = 0; i < ptnSingletonMono<ctrlRobotVersionMgr>.Instance.ListRobotVersions.Count; ++i)
        {
            bool bSel = (i == iSelRobotVersion);
            Color color = (bSel ? utilConstNumber.CrWhite : utilConstNumber.CrGray);
            m_listTab[i].GetComponent<UISprite>().color = color;
            m_listTab[i].GetComponent<UIButton>().defaultColor = color;
            m_listLogo[i].SetActive(bSel);
            for (int j = 0; j < m_listRobotIcons[i].Count; ++j)
            {
                m_listRobotIcons[i][j].SetActive(bSel);
            }
        }
        m_iCurVersion = iSelRobotVersion;
    }

    /// <summary>
    /// Asks every icon of every version, hidden or not, to refresh its displayed state.
    /// </summary>
    protected void _RefreshRobotIcons()
    {
        for (int i = 0; i < m_listRobotIcons.Count; ++i)
        {
            for (int j = 0; j < m_listRobotIcons[i].Count; ++j)
            {
                m_listRobotIcons[i][j].GetComponent<ctrlSprtRobotIcon>().RefreshState();
            }
        }
    }

    public void Update()
    {
        // Escape is handled only in the SHNormal state, so it cannot fire during transitions.
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState != utilConstNumber.SHNormal)
        {
            return;
        }

        // GetKeyDown is true only on the frame the key goes down, so a held key goes back once.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickPrevious();
        }
    }

    private void UnLockRobot()
    {
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me1301a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0111a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me1302a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0114a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0305a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0607a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me1305a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me1306a");

        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0204a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0215a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0310a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0116c");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0411a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0412a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0513a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0322c");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0208a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me1307a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me1308a");

        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0103a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0109a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0110a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0209a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0219a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0323a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0434a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0423a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me0525a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me1309a");
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot("me1310a");
    }
}
