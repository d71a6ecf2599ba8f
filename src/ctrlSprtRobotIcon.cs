using UnityEngine;

public class ctrlSprtRobotIcon : MonoBehaviour
{
    public string RobotId = string.Empty;
    public bool IsRegistered = false;

    /// <summary>
    /// The icon atlas of the version is loaded asynchronously; sprite strRobotId is shown once it
    /// arrives.
    /// </summary>
    public void SetRobotID(string strVersion, string strRobotId)
    {
        RobotId = strRobotId;
        ptnSingleton<ctrlAltasMgr>.Instance.GetIconAtlas("icon_" + strVersion + ".unity3d:icon_" + strVersion, CallBackAfterIconLoad);
        RefreshState();
    }

    public void CallBackAfterIconLoad(Object ResLoad)
    {
        // A bundle that failed to load hands on null: the icon keeps no atlas.
        if (ResLoad == null) return;
        UISprite sprtIcon = GetComponent<UISprite>();
        sprtIcon.atlas = (ResLoad as GameObject).GetComponent<UIAtlas>();
        sprtIcon.spriteName = RobotId;
    }

    public void RefreshState()
    {
        IsRegistered = ptnSingletonMono<ctrlPlayerStateMgr>.Instance.IsRobotRegistered(RobotId);
        Color color = (IsRegistered ? utilConstNumber.CrWhite : utilConstNumber.CrGray);
        GetComponent<UISprite>().color = color;
        GetComponent<UIButton>().defaultColor = color;
        transform.Find("SprtNew").gameObject.SetActive(ptnSingletonMono<ctrlPlayerStateMgr>.Instance.IsRobotNew(RobotId));
    }
}
