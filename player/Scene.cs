// The scene that Unity's scene file would hold: the camera, the managers, and the frame with its views,
// each view's public fields joined to children of it. Views start inactive.
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
	public static void Build()
	{
		GameObject gobjCamera = new GameObject("Main Camera");
		// Tagged so that lookups of the main camera by that tag find this object.
		gobjCamera.tag = "MainCamera";
		gobjCamera.AddComponent<Camera>();

		GameObject gobjManagers = new GameObject("Managers");
		ctrlMgrInstance mgr = gobjManagers.AddComponent<ctrlMgrInstance>();
		mgr.DontDestroyOnLoad_ = true;
		// ctrlMgrInstance gets the names of six managers as strings, in this order.
		mgr.ListManagerNames = new List<string> { "ctrlDLCMgr", "ctrlAssetBundleMgr", "ctrlPlayerStateMgr", "ctrlRobotVersionMgr", "ctrlRobotModelMgr", "ctrlFrameMarkerMgr" };
		ctrlSoundMgr sound = gobjManagers.AddComponent<ctrlSoundMgr>();
		sound.ACBtnConfirmClick = _Clip("ACBtnConfirmClick");
		sound.ACBtnCancelClick = _Clip("ACBtnCancelClick");
		sound.ACScan = _Clip("ACScan");
		sound.ACScanSuccess = _Clip("ACScanSuccess");
		sound.ACRobotMotion = _Clip("ACRobotMotion");
		sound.ACPhotoShot = _Clip("ACPhotoShot");

		GameObject gobjFrame = new GameObject("Frame");
		// The frame stays inactive until every view and field below is set and is switched on only
		// at the end, so its scripts start with all references filled in.
		gobjFrame.SetActive(false);
		ctrlFreamGame frame = gobjFrame.AddComponent<ctrlFreamGame>();
		Transform t = gobjFrame.transform;

		// Each view is made by _View and stored in the frame field of the same name, and its own
		// fields are joined to new children named after them.
		ctrlViewLoading loading = frame.ViewLoading = _View<ctrlViewLoading>(t, "ViewLoading");
		loading.UISignSprite = _Add<UISprite>(loading, "UISignSprite");
		loading.UILoadingBar = _Add<UISprite>(loading, "UILoadingBar");
		// 600, where the widget default is 100.
		loading.UILoadingBar.width = 600;
		loading.UILoadingBarLeft = _Add<UISprite>(loading, "UILoadingBarLeft");
		loading.UILoadingBarRight = _Add<UISprite>(loading, "UILoadingBarRight");
		loading.UILoadingBarSet = _Add<UISprite>(loading, "UILoadingBarSet");
		loading.uiLableDownloadInfo = _Add<UILabel>(loading, "uiLableDownloadInfo");

		ctrlViewConnectError error = frame.ViewConnectError = _View<ctrlViewConnectError>(t, "ViewConnectError");
		// The click calls OnClickRetry on the view by reflection; a method name that the target
		// lacks finds nothing, and the click then does nothing.
		_Button(error, "BtnRetry", error, "OnClickRetry");

		ctrlViewCheckNewVersion check = frame.ViewCheckNewVersion = _View<ctrlViewCheckNewVersion>(t, "ViewCheckNewVersion");
		_Button(check, "BtnUpdate", check, "OnClickUpdate");
		_Button(check, "BtnLater", check, "OnClickLater");

		ctrlViewGameStart start = frame.ViewGameStart = _View<ctrlViewGameStart>(t, "ViewGameStart");
		start.UIparent = _Add(start.transform, "UIparent");
		start.version = _Add<UILabel>(start, "version");
		_Button(start, "BtnEnter", start, "OnClickEnter");

		ctrlViewGameMain main = frame.ViewGameMain = _View<ctrlViewGameMain>(t, "ViewGameMain");
		main.SprtBackGround = _Add(main.transform, "SprtBackGround");
		main.SprtNew = _Add(main.transform, "SprtNew");
		_Button(main, "BtnToAR", main, "OnClickAR");

		ctrlViewGallary gallery = frame.ViewGallary = _View<ctrlViewGallary>(t, "ViewGallary");
		gallery.SprtFrame = _Add(gallery.transform, "SprtFrame");
		gallery.SvRobots = _Add<UIScrollView>(gallery, "SvRobots").gameObject;

		ctrlViewGallaryDetail detail = frame.ViewGallaryDetail = _View<ctrlViewGallaryDetail>(t, "ViewGallaryDetail");
		detail.ModelCamera = _Add<Camera>(detail, "ModelCamera");
		// Viewport rect: the right half of the screen, from 20% to 80% of its height.
		detail.ModelCamera.rect = new Rect(0.5f, 0.2f, 0.5f, 0.6f);
		detail.TransSvRobot = _Add<UIScrollView>(detail, "TransSvRobot").transform;
		// Pages sits under the scroll view, so CenterOn walks up from it to TransSvRobot's
		// UIScrollView and moves that.
		detail.CenterOnChild = _Add<UICenterOnChild>(detail.TransSvRobot.GetComponent<UIScrollView>(), "Pages");
		detail.SprtPage0 = _Add(detail.CenterOnChild.transform, "SprtPage0");
		detail.SprtPage1 = _Add(detail.CenterOnChild.transform, "SprtPage1");
		detail.SprtPage2 = _Add(detail.CenterOnChild.transform, "SprtPage2");
		// Pages lie 900 apart, at x 0, 900 and 1800; with the scroll view at the origin, centring
		// on page 1 moves it to x -900.
		detail.SprtPage1.transform.localPosition = new Vector3(900f, 0f);
		detail.SprtPage2.transform.localPosition = new Vector3(1800f, 0f);
		// Page 0 holds the front sprite and page 1 the back; page 2 gets no sprite.
		detail.SPFront = _Add<UISprite>(detail.SprtPage0.GetComponent<Transform>(), "SPFront");
		detail.SPBack = _Add<UISprite>(detail.SprtPage1.GetComponent<Transform>(), "SPBack");
		detail.ModelRoot = _Add(detail.transform, "ModelRoot").transform;
		detail.BtnTurnLeft = _Add<UIButton>(detail, "BtnTurnLeft");
		detail.BtnTurnRight = _Add<UIButton>(detail, "BtnTurnRight");
		_Button(detail, "BtnLeftPage", detail, "OnClickLeftPage");
		_Button(detail, "BtnRightPage", detail, "OnClickRightPage");
		detail.page0TwoDot = _Add(detail.transform, "page0TwoDot");
		detail.page0threeDot = _Add(detail.transform, "page0threeDot");
		detail.page1TwoDot = _Add(detail.transform, "page1TwoDot");
		detail.page1threeDot = _Add(detail.transform, "page1threeDot");

		ctrlViewAR ar = frame.ViewAR = _View<ctrlViewAR>(t, "ViewAR");
		ctrlSprtMoveByDrag drag = _Add<ctrlSprtMoveByDrag>(ar, "SprtMoveByDrag");
		// These turn buttons call the drag component, not the view.
		_Button(ar, "BtnRobotTurnLeft", drag, "OnClickTurnLeft");
		_Button(ar, "BtnRobotTurnRight", drag, "OnClickTurnRight");
		HowToPlayController howTo = _Add<HowToPlayController>(ar, "HowToPlay");
		howTo.goOfHowToPlay = _Add(howTo.transform, "goOfHowToPlay");
		// The panel starts hidden, so the three buttons built inside it cannot be found by the
		// click command until something activates it, while BtnHowToPlay, outside it, stays
		// reachable.
		howTo.goOfHowToPlay.SetActive(false);
		_Button(howTo.goOfHowToPlay.GetComponent<Transform>(), "BtnCloseHowToPlay", howTo, "HideHowToPlay");
		howTo.goBtnOfStopAutoHide = _Button(howTo.goOfHowToPlay.GetComponent<Transform>(), "BtnStopAutoHide", howTo, "HideAndNotShow").gameObject;
		_Button(howTo.goOfHowToPlay.GetComponent<Transform>(), "BtnHowToPlayWeb", howTo, "OpenHowToPlayWeb");
		_Button(howTo.transform, "BtnHowToPlay", howTo, "ShowHowToPlay");

		ctrlViewWeb web = frame.ViewWeb = _View<ctrlViewWeb>(t, "ViewWeb");
		web.btnExit = _Add<UIButton>(web, "BtnExit");

		frame.ViewLeaveGame = _View<ctrlViewLeaveGame>(t, "ViewLeaveGame");
		gobjFrame.SetActive(true);
	}

	/// <summary>
	/// 22050 samples of one channel at 44100 Hz make a half-second clip, loaded whole rather than
	/// streamed.
	/// </summary>
	private static AudioClip _Clip(string strName) { return AudioClip.Create(strName, 22050, 1, 44100, false); }

	/// <summary>An inactive view under the frame, with the view animator that every view has.</summary>
	private static T _View<T>(Transform transFrame, string strName) where T : ctrlView
	{
		GameObject gobj = _Add(transFrame, strName);
		gobj.SetActive(false);
		// Views start in Disappeared; tgrShow leads from Disappeared or Hide to Show, and tgrHide
		// leads from Normal or Show to Hide.
		RuntimeAnimatorController controller = new RuntimeAnimatorController("Disappeared");
		controller.AddTrigger("Disappeared", "tgrShow", "Show");
		controller.AddTrigger("Hide", "tgrShow", "Show");
		controller.AddTrigger("Normal", "tgrHide", "Hide");
		controller.AddTrigger("Show", "tgrHide", "Hide");
		// Show and Hide end by themselves after 0.3 s, about 9 frames at 30 a second, in Normal
		// and Disappeared; the views' Show and Hide fire triggers only from the states listed
		// here.
		controller.AddTimed("Show", 0.3f, "Normal");
		controller.AddTimed("Hide", 0.3f, "Disappeared");
		gobj.AddComponent<Animator>().runtimeAnimatorController = controller;
		// T is added to an object that is already inactive, so the view's scripts do not start
		// until it is activated.
		return gobj.AddComponent<T>();
	}

	private static GameObject _Add(Transform transParent, string strName)
	{
		GameObject gobj = new GameObject(strName);
		gobj.transform.parent = transParent;
		return gobj;
	}

	private static T _Add<T>(Component parent, string strName) where T : Component
	{
		return _Add(parent.transform, strName).AddComponent<T>();
	}

	private static UIButton _Button(Component parent, string strName, MonoBehaviour target, string strMethod)
	{
		UIButton btn = _Add<UIButton>(parent, strName);
		// The delegate joins onClick, which UIButton.OnClick runs after onClickBefore when the
		// click command sends OnClick.
		btn.onClick.Add(new EventDelegate(target, strMethod));
		return btn;
	}
}
