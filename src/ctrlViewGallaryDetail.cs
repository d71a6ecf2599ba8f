/*
 * Shows one robot's details: a horizontally paged NGUI scroll view with front and back card art
 * and, for most ids, a 3D model that can be turned. Setting RobotID loads the card atlas into
 * SPFront and SPBack and replaces the model under ModelRoot. Show then picks two or three pages
 * from the id's first letter and recentres on page 0. In the SHNormal state, Update slides
 * ModelCamera's viewport with the scroll position each frame and turns the model while a turn
 * button is held. IsEnd detaches and hides the model once the hide animation finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ctrlViewGallaryDetail : ctrlView
{
    /// <summary>
    /// The model camera starts sliding in once the pages scroll past X -1080 and reaches its
    /// original rect 720 units further.
    /// </summary>
    protected const float ShowModelPosStart = -1080.0f;
    protected const float ShowModelRange = 720.0f;

    public Camera ModelCamera;
    public Transform TransSvRobot;
    public UISprite SPFront;
    public UISprite SPBack;
    public Transform ModelRoot;
    protected Transform m_transModel;
    /// <summary>
    /// Model yaw in degrees; it is reset to 0 on each Show and changed in steps by the turn
    /// buttons.
    /// </summary>
    protected float m_fModelCurAngle;
    public UIButton BtnTurnLeft;
    public UIButton BtnTurnRight;

    public UICenterOnChild CenterOnChild;
    public GameObject SprtPage0;
    public GameObject SprtPage1;
    public GameObject SprtPage2;
    public GameObject page0TwoDot;
    public GameObject page0threeDot;
    public GameObject page1TwoDot;
    public GameObject page1threeDot;
    /// <summary>
    /// Index 0 to 2 of the page to centre, synced from CenterOnChild before each page button acts.
    /// </summary>
    protected int m_iCurPage;

    protected string m_strRobotID = string.Empty;
    protected GameObject m_gobjRobotModel;

    /// <summary>
    /// The model camera's rect captured in Start, stored as x, y, width and height.
    /// </summary>
    protected Vector4 m_v4OrigCameraRect = Vector4.zero;

    /// <summary>
    /// Reads m_strRobotID[0], so RobotID must be set to a non-empty id first. Ids starting with 'p'
    /// or 's' get two pages and two-dot indicators; all others get three.
    /// </summary>
    public override void Show()
    {
        switch (m_strRobotID [0])
        {
        case 'p':
        case 's':
            SprtPage2.SetActive (false);
            page0TwoDot.SetActive (true);
            page1TwoDot.SetActive (true);
            page0threeDot.SetActive (false);
            page1threeDot.SetActive (false);
            break;
        default:
            SprtPage2.SetActive (true);
            page0TwoDot.SetActive (false);
            page1TwoDot.SetActive (false);
            page0threeDot.SetActive (true);
            page1threeDot.SetActive (true);
            break;
        }
        // Clears the robot's new mark as soon as its details are shown.
        ptnSingletonMono<ctrlPlayerStateMgr>.Instance.UnNewRobot(m_strRobotID);
        m_fModelCurAngle = 0.0f;
        IsActive = true;
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState == utilConstNumber.SHDisapeared || iState == utilConstNumber.SHHide)
        {
            this.Animator.SetTrigger("tgrShow");
        }
        // Runs as a coroutine so it can wait for the scroll view to become active in the
        // hierarchy.
        StartCoroutine(_ResetPosition());
    }

    protected IEnumerator _ResetPosition()
    {
        // Checks once per frame, at the end of the frame, until the scroll view is active.
        while (!TransSvRobot.gameObject.activeInHierarchy)
        {
            yield return new WaitForEndOfFrame();
        }
        UIScrollView svTarget = TransSvRobot.gameObject.GetComponent<UIScrollView>();
        if (svTarget != null)
        {
            svTarget.ResetPosition();
        }
        // Always returns to the first page, whatever page was shown last.
        CenterOnChild.CenterOn(SprtPage0 .transform);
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
    /// <summary>
    /// Besides reporting that the hide animation finished, this detaches the model from ModelRoot
    /// and deactivates it, so the child-destroy loop in the RobotID setter will not destroy it next
    /// time.
    /// </summary>
    public override bool IsEnd()
    {
        bool bEnd = (this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == utilConstNumber.SHDisapeared);
        if (bEnd && m_gobjRobotModel != null)
        {
            m_gobjRobotModel.transform.parent = null;
            m_gobjRobotModel.SetActive(false);
            m_gobjRobotModel = null;
        }
        return bEnd;
    }

    /// <summary>
    /// The rect is cached once; Update adds an X offset to this cached copy each frame, so the
    /// offset never accumulates.
    /// </summary>
    public void Start()
    {
        if (ModelCamera != null)
        {
            m_v4OrigCameraRect.x = ModelCamera.rect.position.x;
            m_v4OrigCameraRect.y = ModelCamera.rect.position.y;
            m_v4OrigCameraRect.z = ModelCamera.rect.size.x;
            m_v4OrigCameraRect.w = ModelCamera.rect.size.y;
        }
    }
    public void Update()
    {
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState != utilConstNumber.SHNormal)
        {
            return;
        }
    
    
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickPrevious();
        }

        if (TransSvRobot != null && ModelCamera != null)
        {
            // The scroll view's local X, which grows more negative as later pages come into view.
            float x = TransSvRobot.localPosition.x;
            // Once the pages scroll past -1080, the model camera slides in. Until then, and at
            // x = -1080, the ratio is 1, so the camera is one full viewport width right. At
            // x = -1800 the ratio is 0, giving the original rect. Beyond -1800 it goes negative.
            float fRatio = 1.0f;
            if (x <= ShowModelPosStart)
            {
                // For example, at x = -1440: abs(-1440 + 1080) / 720 = 0.5, so an fRatio of 0.5
                // places the camera half a viewport right of its original position.
                fRatio = 1.0f - (Mathf.Abs(x - ShowModelPosStart) / ShowModelRange);
            }
            ModelCamera.rect = new Rect(m_v4OrigCameraRect.x + fRatio, m_v4OrigCameraRect.y, m_v4OrigCameraRect.z, m_v4OrigCameraRect.w);
        }

        // Checked every frame, so holding a button turns the model by RobotRotateRateButton
        // degrees per frame, not per second.
        if (BtnTurnLeft != null && BtnTurnLeft.state == UIButtonColor.State.Pressed)
        {
            OnClickTurnLeft();
        }
        if (BtnTurnRight != null && BtnTurnRight.state == UIButtonColor.State.Pressed)
        {
            OnClickTurnRight();
        }
    }
    public void OnClickTurnLeft()
    {
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState != utilConstNumber.SHNormal)
        {
            return;
        }
        if (m_transModel == null)
        {
            return;
        }
        // Left turns decrease the angle and right turns increase it. The value is never wrapped;
        // Quaternion.Euler accepts any angle.
        m_fModelCurAngle -= utilConstNumber.RobotRotateRateButton;
        m_transModel.localRotation = Quaternion.Euler(0.0f, m_fModelCurAngle, 0.0f);
    }
    public void OnClickTurnRight()
    {
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState != utilConstNumber.SHNormal)
        {
            return;
        }
        if (m_transModel == null)
        {
            return;
        }
        m_fModelCurAngle += utilConstNumber.RobotRotateRateButton;
        m_transModel.localRotation = Quaternion.Euler(0.0f, m_fModelCurAngle, 0.0f);
    }
    /// <summary>
    /// Keeps m_iCurPage in step with swipes; if none of the three pages is centred, the old value
    /// stands.
    /// </summary>
    private void CheckCenterPage()
    {
        if (CenterOnChild.centeredObject == SprtPage0)
        {
            m_iCurPage = 0;
        }
        else if (CenterOnChild.centeredObject == SprtPage1)
        {
            m_iCurPage = 1;
        }
        else if (CenterOnChild.centeredObject == SprtPage2)
        {
            m_iCurPage = 2;
        }
    }
    public void OnClickLeftPage()
    {
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState != utilConstNumber.SHNormal)
        {
            return;
        }
        CheckCenterPage();
        // Clamped at page 0.
        m_iCurPage = (m_iCurPage == 0 ? 0 : m_iCurPage - 1);
        _CenterPage();
    }
    public void OnClickRightPage()
    {
        int iState = this.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (iState != utilConstNumber.SHNormal)
        {
            return;
        }
        CheckCenterPage();
        // The upper bound is page 2 when the third page is active and page 1 otherwise, matching
        // what Show enabled.
        if (SprtPage2.activeSelf) {
            m_iCurPage = (m_iCurPage == 2 ? 2 : m_iCurPage + 1);
        } else {
            m_iCurPage = (m_iCurPage == 1 ? 1 : m_iCurPage + 1);
        }
        _CenterPage();
    }

    protected void _CenterPage()
    {
        if (CenterOnChild != null)
        {
            // All three page objects must be assigned, even when page 2 is hidden, or no
            // recentring happens.
            if (SprtPage0 != null && SprtPage1 != null && SprtPage2 != null)
            {
                switch (m_iCurPage)
                {
                case 0:
                    CenterOnChild.CenterOn(SprtPage0 .transform);
                    break;
                case 1:
                    CenterOnChild.CenterOn(SprtPage1 .transform);
                    break;
                case 2:
                    CenterOnChild.CenterOn(SprtPage2 .transform);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sets the front sprite from the loaded atlas. The sprite name is the robot id, then
    /// utilNames.PostfixLanguage, then _A; the back uses _B.
    /// </summary>
    public void CallBackAfterFrontLoad(UnityEngine.Object ResLoad)
    {
        GameObject goBundle = ResLoad as GameObject;
        if (SPFront != null)
        {
            SPFront.atlas = goBundle.GetComponent<UIAtlas>();
            SPFront.spriteName = m_strRobotID + utilNames.PostfixLanguage + "_A";
        }
    }

    public void CallBackAfterBackLoad(UnityEngine.Object ResLoad)
    {
        GameObject goBundle = ResLoad as GameObject;
        if (SPBack != null)
        {
            SPBack.atlas = goBundle.GetComponent<UIAtlas>();
            SPBack.spriteName = m_strRobotID + utilNames.PostfixLanguage + "_B";
        }
    }

    /// <summary>
    /// Set this before Show. Both sprites look up the same atlas key, built as id + ".unity3d:" +
    /// id, and the callbacks are invoked directly with the result.
    /// </summary>
    public string RobotID
    {
        set
        {
            m_strRobotID = value;
            if (SPFront != null)
            {
                var atlas = ptnSingleton<ctrlAltasMgr>.Instance.GetCardAtlas(m_strRobotID + ".unity3d:" + m_strRobotID);
                CallBackAfterFrontLoad(atlas);
            }
            if (SPBack != null)
            {
                var atlas = ptnSingleton<ctrlAltasMgr>.Instance.GetCardAtlas(m_strRobotID + ".unity3d:" + m_strRobotID);
                CallBackAfterBackLoad(atlas);
            }
            
            if (ModelRoot != null)
            {
                // Unity defers Destroy to the end of the frame, so destroying children while
                // iterating ModelRoot does not disturb the loop.
                foreach (Transform tranchild in ModelRoot)
                {
                    GameObject.Destroy(tranchild.gameObject);
                }
                switch (m_strRobotID [0])
                {
                // Ids starting with 'p' or 's' get no model, matching the two-page layout Show
                // picks.
                case 'p':
                case 's':
                    break;
                default:
                    m_gobjRobotModel = ptnSingletonMono<ctrlRobotModelMgr>.Instance.GetRobotModel(m_strRobotID);
                    if (m_gobjRobotModel != null)
                    {
                        m_transModel = m_gobjRobotModel.transform;
                        m_gobjRobotModel.transform.parent = ModelRoot;
                        m_gobjRobotModel.transform.Reset();
                        // After Reset, the model is moved 0.1 units down along its local Y axis.
                        m_gobjRobotModel.transform.Translate(new Vector3(0f, -0.1f, 0f));
                        // The layer change covers every child, not only the root.
                        utilLayer.ChangeLayersRecursively(m_gobjRobotModel.transform, "Model");
                        m_gobjRobotModel.SetActive(true);
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// An alternative to the load callbacks: applies one atlas to both sprites, with the same _A
    /// and _B naming.
    /// </summary>
    public UIAtlas Atlas
    {
        set
        {
            if (SPFront != null)
            {
                SPFront.atlas = value;
                SPFront.spriteName = m_strRobotID + utilNames.PostfixLanguage + "_A";
            }
            if (SPBack != null)
            {
                SPBack.atlas = value;
                SPBack.spriteName = m_strRobotID + utilNames.PostfixLanguage + "_B";
            }
        }
    }
}
