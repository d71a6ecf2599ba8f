/*
 * Drives the AR view through the player process. Tests seed a data folder with the whole content,
 * reach AR through the menu, show markers with 'track' and print the scene with 'dump', then check
 * those lines and the save file. The last test runs in-process instead, building a marker and a
 * robot by hand and stepping frames itself.
 */
using System.IO;
using UnityEngine;
using Vuforia;
using Xunit;

/// <summary>The AR view through the player: scanning, handling the model, how to play; and the robot under a marker.</summary>
public class ARTests
{
	/// <summary>
	/// The node the fingers move and scale; the scanned model hangs below it, so model checks add
	/// '/' and the robot id.
	/// </summary>
	private const string Drag = "Frame/ViewAR/SprtMoveByDrag";
	private const string HowTo = "Frame/ViewAR/HowToPlay/goOfHowToPlay";

	/// <summary>
	/// The folder outlives each PlayerRun, so a second run on it reads what the first one saved.
	/// </summary>
	private static string _Data()
	{
		string strData = PlayerRun.NewData();
		PlayerRun.SeedDownload(strData);
		return strData;
	}

	private static string _Send(PlayerRun run, params string[] aCommands)
	{
		string strOut = run.Send(aCommands);
		// Any thrown error fails the test even when the expected lines also appear.
		Assert.DoesNotContain("[Exception]", strOut);
		return strOut;
	}

	/// <summary>
	/// The returned dump is the AR view before any marker is seen.
	/// </summary>
	private static string _ToAR(PlayerRun run) { return _Send(run, "wait 4", "click BtnEnter", "wait 1", "click BtnToAR", "wait 1", "dump"); }

	[Fact]
	public void ScanRegistersTheRobotAndShowsItsModel()
	{
		string strData = _Data();
		using (PlayerRun run = new PlayerRun(strData))
		{
			Assert.DoesNotContain("SprtNew", _ToAR(run));
			// The marker me1301a_1 brings in the model me1301a, registers it and plays the scan
			// sound.
			string strOut = _Send(run, "track me1301a_1", "dump");
			Assert.Contains("[Sound] ACScanSuccess", strOut);
			Assert.Contains(Drag + "/me1301a layer=9 pos=(0, -0.5, 0) scale=(300, 300, 300)", strOut);
			Assert.Contains("\"ListRobotRegistered\":[\"me1301a\"]", File.ReadAllText(Path.Combine(strData, "Saves/PlayerState.json")));
			// Turning, then tracking the same marker again, keeps the 10 degree turn: the model is
			// not rebuilt.
			Assert.Contains(Drag + "/me1301a layer=9 pos=(0, -0.5, 0) rot=(0, 10, 0) scale=(300, 300, 300)", _Send(run, "click BtnRobotTurnLeft", "track me1301a_1", "dump"));
			strOut = _Send(run, "track me0111a_2", "dump");
			Assert.Contains(Drag + "/me0111a layer=9 pos=(0, -0.5, 0) scale=(300, 300, 300)", strOut);
			Assert.DoesNotContain(Drag + "/me1301a", strOut);
			Assert.Contains("Frame/ViewGameMain/SprtNew", _Send(run, "key Escape", "wait 1", "dump"));
			// The last robot again: the AR view let go of it when it hid.
			Assert.Contains(Drag + "/me0111a layer=9 pos=(0, -0.5, 0) scale=(300, 300, 300)", _Send(run, "click BtnToAR", "wait 1", "track me0111a_2", "dump"));
		}
		using (PlayerRun run = new PlayerRun(strData))
		{
			string strOut = _Send(run, "wait 4", "click BtnEnter", "wait 1", "click BtnToGallery", "wait 1", "dump");
			Assert.Contains("SvRobots/me1301a pos=(-210, 83, 0) sprite=me1301a atlas=icon_000 width=100 color=1,1,1,1", strOut);
		}
	}

	[Fact]
	public void FingersMoveAndScaleTheModelAndButtonsTurnIt()
	{
		using PlayerRun run = new PlayerRun(_Data());
		_ToAR(run);
		// One finger from (100,100) to (150,120) moves Drag by its delta, (50,20).
		Assert.Contains(Drag + " pos=(50, 20, 0)\n", _Send(run, "track me1301a_1", "touch 100 100", "touch 150 120", "dump"));
		// Two fingers 100 and then 300 apart: the span grows threefold and the scale goes from 1
		// to 3.
		Assert.Contains(Drag + " pos=(50, 20, 0) scale=(3, 3, 3)\n", _Send(run, "wait 0.1", "touch 0 0 100 0", "touch 0 0 300 0", "dump"));
		// Wider spans are held at 4, and narrower ones at 0.3.
		Assert.Contains(Drag + " pos=(50, 20, 0) scale=(4, 4, 4)\n", _Send(run, "touch 0 0 2000 0", "dump"));
		Assert.Contains(Drag + " pos=(50, 20, 0) scale=(0.3, 0.3, 0.3)\n", _Send(run, "touch 0 0 10 0", "dump"));
		Assert.Contains(Drag + "/me1301a layer=9 pos=(0, -0.5, 0) rot=(0, 10, 0)", _Send(run, "click BtnRobotTurnLeft", "dump"));
		// Each button turns 10 degrees: from 10, two right turns give -10, printed as 350.
		Assert.Contains(Drag + "/me1301a layer=9 pos=(0, -0.5, 0) rot=(0, 350, 0)", _Send(run, "click BtnRobotTurnRight", "click BtnRobotTurnRight", "dump"));
	}

	[Fact]
	public void HowToPlayOpensByItselfUntilTheUserStopsIt()
	{
		string strData = _Data();
		using (PlayerRun run = new PlayerRun(strData))
		{
			Assert.Contains(HowTo + "/BtnStopAutoHide", _ToAR(run));
			Assert.Contains("[OpenURL] http://robotapp.example/teach/", _Send(run, "click BtnHowToPlayWeb"));
			Assert.DoesNotContain(HowTo, _Send(run, "click BtnCloseHowToPlay", "dump"));
			Assert.Contains(HowTo + "/BtnStopAutoHide", _Send(run, "click BtnHowToPlay", "dump"));
			// Stopping auto open also closes the panel; the choice is saved, as the second run
			// shows.
			Assert.DoesNotContain(HowTo, _Send(run, "click BtnStopAutoHide", "dump"));
		}
		using (PlayerRun run = new PlayerRun(strData))
		{
			Assert.DoesNotContain(HowTo, _ToAR(run));
			string strOut = _Send(run, "click BtnHowToPlay", "dump");
			Assert.Contains(HowTo + "/BtnCloseHowToPlay", strOut);
			Assert.DoesNotContain("BtnStopAutoHide", strOut);
		}
	}

	private static void _Frame(params Vector2[] aTouches)
	{
		Input.SetFrame(new KeyCode[0], aTouches);
		Host.RunFrame();
	}

	[Fact]
	public void RobotUnderAMarkerRegistersTurnsOnDragAndPlaysOnTap()
	{
		Application.persistentDataPath = PlayerRun.NewData();
		// Only a camera made here is destroyed at the end.
		GameObject gobjCamera = Camera.main == null ? new GameObject("Main Camera") { tag = "MainCamera" } : null;
		gobjCamera?.AddComponent<Camera>();
		MarkerBehaviour marker = new GameObject("me0999t_9").AddComponent<MarkerBehaviour>();
		GameObject gobjRobot = new GameObject("Robot");
		gobjRobot.transform.parent = marker.transform;
		ctrlRobot robot = gobjRobot.AddComponent<ctrlRobot>();
		robot.RobotId = "me0999t";
		RuntimeAnimatorController controller = new RuntimeAnimatorController("act14");
		for (int i = 0; i < 3; i++) controller.AddTrigger("act14", "tgrAnim" + i, "anim" + i);
		Animator anim = gobjRobot.AddComponent<Animator>();
		anim.runtimeAnimatorController = controller;
		GameObject gobjCollider = new GameObject("Collider");
		gobjCollider.transform.parent = gobjRobot.transform;
		gobjCollider.AddComponent<Collider>();
		try
		{
			_Frame();
			marker.SetStatus(TrackableBehaviour.Status.TRACKED);
			Assert.True(ptnSingletonMono<ctrlPlayerStateMgr>.Instance.IsRobotRegistered("me0999t"));

			// A drag beyond the tap's budget (40) turns the robot about y and plays nothing.
			_Frame(new Vector2(100f, 100f));
			_Frame(new Vector2(160f, 100f));
			_Frame();
			_Frame();
			// The drag covers 60 pixels and the robot turns 120 degrees about y.
			Assert.Equal(new Vector3(0f, 120f, 0f), gobjRobot.transform.localRotation.eulerAngles);
			Assert.Equal("act14", anim.stateName);

			_Frame(new Vector2(100f, 100f));
			_Frame();
			_Frame();
			// A press released at one spot is a tap; the animation is picked among three, so any
			// of them passes.
			Assert.Contains(anim.stateName, new[] { "anim0", "anim1", "anim2" });
		}
		finally
		{
			// Clears the touches and drops the marker with the robot under it, so later in-process
			// tests find neither.
			Input.SetFrame(new KeyCode[0], new Vector2[0]);
			Object.DestroyImmediate(marker.gameObject);
			if (gobjCamera != null) Object.DestroyImmediate(gobjCamera);
		}
	}
}
