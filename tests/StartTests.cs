/*
 * Drives the game's start through PlayerRun and checks its text output: each test makes a data
 * folder with PlayerRun.NewData, may seed it or point the content source at an unreachable folder,
 * sends scripted commands such as wait, click, key, send and dump, and asserts on the log lines
 * and scene dumps returned. The helpers share the stub content folder, count markers in the
 * output, and walk a fresh run to the main menu. Some tests restart on the same data folder or
 * repeat a script in a loop, so the second pass checks state left by the first. Every test ends by
 * asserting that no exception was logged.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The start of the game as a new user types it: download, start view, menu, web, leave.</summary>
public class StartTests
{
	/// <summary>
	/// The stub content folder. Tests compare downloaded files against it and list its files to
	/// decide which ones a run should have fetched.
	/// </summary>
	private static readonly string s_strDlc = Path.Combine(PlayerRun.Root, "stubs/dlc");

	/// <summary>The file:// URL of a folder that does not exist (yet): content unreachable.</summary>
	private static string _Away() { return "file://" + Path.Combine(Path.GetTempPath(), "nodlc-" + Guid.NewGuid().ToString("N")) + "/"; }

	/// <summary>
	/// Counts non-overlapping occurrences, since splitting yields one piece more than the number of
	/// matches: "a,b,c" split on "," gives 3 pieces, so 2.
	/// </summary>
	private static int _Count(string strAll, string strPart) { return strAll.Split(strPart).Length - 1; }

	/// <summary>From a fresh start to the main menu, in the Normal state.</summary>
	private static string _Menu(PlayerRun run)
	{
		// Four seconds let loading end before BtnEnter is clicked on the start view. The whole
		// output is returned so callers can also check it for exceptions.
		string strOut = run.Send("wait 4", "click BtnEnter", "wait 1", "dump");
		Assert.Contains("Frame/ViewGameMain state=Normal", strOut);
		return strOut;
	}

	[Fact]
	public void FirstStartDownloadsEveryListedFileAndNextStartOnlyTheChanged()
	{
		// One file is seeded with correct bytes and one with wrong text. The first run then shows
		// whether existing files are refetched without a version file, and the second run shows
		// which ones are.
		string strData = PlayerRun.NewData(), strRight = "Android/Atlas/p01.unity3d", strWrong = "Android/UI/Logo.unity3d";
		Directory.CreateDirectory(Path.Combine(strData, "Android/Atlas"));
		Directory.CreateDirectory(Path.Combine(strData, "Android/UI"));
		File.Copy(Path.Combine(s_strDlc, strRight), Path.Combine(strData, strRight));
		File.WriteAllText(Path.Combine(strData, strWrong), "old");
		string strAll;
		using (PlayerRun run = new PlayerRun(strData))
		{
			string strOut = run.Send("wait 0.5", "dump");
			// Captures the bar width and the done count from one mid-download dump. (?s:.*) lets
			// the match span the lines between the bar and the label.
			Match m = Regex.Match(strOut, "UILoadingBar sprite= width=(\\d+) .*\\n(?s:.*)uiLableDownloadInfo text=\"\\( (\\d+) / 46 \\)\"");
			Assert.True(m.Success, strOut);
			int i = int.Parse(m.Groups[2].Value);
			Assert.InRange(i, 1, 45);
			// Bar width grows with files done, using integer division: at 23 of 46 it must be
			// 600*23/46 = 300.
			Assert.Equal(600 * i / 46, int.Parse(m.Groups[1].Value));
			// The old strOut is read before the assignment inside the parentheses, so strAll keeps
			// both dumps while strOut holds only the new one.
			strAll = strOut + (strOut = run.Send("wait 1.5", "dump"));
			Assert.Contains("uiLableDownloadInfo text=\"( 46 / 46 )\"", strOut);
			Assert.Contains("Frame/ViewLoading/UILoadingBar sprite= width=600 ", strOut);
			Assert.Contains("Frame/ViewLoading/UILoadingBarRight", strOut);
			// No VersionFile.json was there: every listed file is fetched, the one already right too.
			Assert.Equal(46, _Count(strAll, "[Log] Updated : "));
			Assert.Contains("[Log] Updated : " + strData + "/" + strRight + "\n", strAll);
			// The file seeded with wrong text must now match the stub byte for byte.
			Assert.Equal(File.ReadAllBytes(Path.Combine(s_strDlc, strWrong)), File.ReadAllBytes(Path.Combine(strData, strWrong)));
			strAll += strOut = run.Send("wait 2", "dump");
			Assert.Contains("Frame/ViewGameStart state=Normal", strOut);
			Assert.Contains("Frame/ViewGameStart/version text=\"V 1.05.07\"", strOut);
			Assert.Contains("Frame/ViewGameStart/UIparent/Logo ", strOut);
			Assert.DoesNotContain("Frame/ViewLoading", strOut);
			strAll += strOut = run.Send("click BtnEnter", "wait 1", "dump");
			Assert.Contains("Frame/ViewGameMain state=Normal", strOut);
			Assert.DoesNotContain("ViewGameStart", strOut);
		}
		// Now the saved VersionFile.json lists every file: only a missing or changed one is fetched.
		File.WriteAllText(Path.Combine(strData, strWrong), "old");
		// Deleting the correct file and rewriting the wrong one makes exactly two files differ
		// from the saved list, so the second run must count 2 of 2.
		File.Delete(Path.Combine(strData, strRight));
		using (PlayerRun run = new PlayerRun(strData))
		{
			string strOut = run.Send("wait 0.5", "dump");
			// strOut keeps only the first dump, which must already hold both updates. strAll
			// gathers the later dump for the start-view and exception checks.
			strAll += strOut + run.Send("wait 2", "dump");
			Assert.Equal(2, _Count(strOut, "[Log] Updated : "));
			Assert.Contains("Updated : " + strData + "/" + strRight + "\n", strOut);
			Assert.Contains("Updated : " + strData + "/" + strWrong + "\n", strOut);
			Assert.Contains("uiLableDownloadInfo text=\"( 2 / 2 )\"", strOut);
			Assert.Contains("Frame/ViewGameStart state=Normal", strAll);
		}
		// One exception check covers both runs because strAll holds the output of each.
		Assert.DoesNotContain("[Exception]", strAll);
	}

	[Fact]
	public void NextStartWithoutContentUsesTheCompleteData()
	{
		string strData = PlayerRun.NewData();
		// A seeded data folder with an unreachable content URL shows that the game starts from
		// local data without fetching anything.
		PlayerRun.SeedDownload(strData);
		using PlayerRun run = new PlayerRun(strData, _Away());
		string strOut = run.Send("wait 4", "dump");
		Assert.Contains("[Log] [ctrlDLCMgr] Old Version File Correct", strOut);
		Assert.DoesNotContain("Updated :", strOut);
		Assert.DoesNotContain("ViewConnectError", strOut);
		Assert.Contains("Frame/ViewGameStart state=Normal", strOut);
		Assert.Contains("Frame/ViewGameStart/version text=\"V 1.05.07\"", strOut);
		Assert.DoesNotContain("[Exception]", strOut);
	}

	[Fact]
	public void FirstStartWithoutContentShowsTheErrorAndRetryChecksAgain()
	{
		// The URL is kept so the same folder can be filled later. new Uri(...).LocalPath turns it
		// back into a path for SeedDownload.
		string strDlc = _Away();
		using PlayerRun run = new PlayerRun(PlayerRun.NewData(), strDlc);
		string strAll = run.Send("wait 1", "dump");
		Assert.Contains("Frame/ViewConnectError state=Normal", strAll);
		string strOut = run.Send("click BtnRetry", "wait 1", "dump");
		// One version-file attempt at start plus one per retry proves that Retry runs the check
		// again instead of only closing the view.
		Assert.Equal(2, _Count(strAll + strOut, "Ready to Download VersionFile"));
		Assert.Contains("Frame/ViewConnectError state=Normal", strOut);
		// Once the content exists, the next Retry must download all 46 files and reach the start
		// view.
		PlayerRun.SeedDownload(new Uri(strDlc).LocalPath);
		strAll += strOut + (strOut = run.Send("click BtnRetry", "wait 4", "dump"));
		Assert.Equal(46, _Count(strOut, "[Log] Updated : "));
		Assert.Contains("Frame/ViewGameStart state=Normal", strOut);
		Assert.DoesNotContain("ViewConnectError", strOut);
		Assert.DoesNotContain("[Exception]", strAll);
	}

	[Fact]
	public void RetryAfterAFailedDownloadFetchesOnlyWhatIsStillMissing()
	{
		// Seeding a fresh temp path creates the content folder. Moving one model file aside then
		// makes the first download stop partway.
		string strDlc = new Uri(_Away()).LocalPath, strMissing = Path.Combine(strDlc, "Android/Model/me1301a_model.unity3d");
		PlayerRun.SeedDownload(strDlc);
		File.Move(strMissing, strMissing + ".away");
		using PlayerRun run = new PlayerRun(PlayerRun.NewData(), "file://" + strDlc);
		string strAll = run.Send("wait 3", "dump");
		Assert.Contains("Frame/ViewConnectError state=Normal", strAll);
		// 24 files arrive before the failure. After the file is restored, the retry must ask for
		// only the other 22, so 24 + 22 = 46.
		Assert.Equal(24, _Count(strAll, "[Log] Updated : "));
		File.Move(strMissing + ".away", strMissing);
		string strOut = run.Send("click BtnRetry", "wait 0.5", "dump");
		Assert.Contains("[Log] [ctrlViewLoading] ResNumNeedUpdate: 22\n", strOut);
		Assert.Matches("uiLableDownloadInfo text=\"\\( \\d+ / 22 \\)\"", strOut);
		// The += on strOut keeps the retry's first dump, so the 22 updates are counted across both
		// dumps.
		strAll += strOut += run.Send("wait 4", "dump");
		Assert.Equal(22, _Count(strOut, "[Log] Updated : "));
		Assert.Contains("Frame/ViewGameStart state=Normal", strOut);
		Assert.DoesNotContain("[Exception]", strAll);
	}

	[Fact]
	public void AnOtherAppVersionOffersTheNewOneThenDownloads()
	{
		using PlayerRun run = new PlayerRun(PlayerRun.NewData(), null, "--version", "1.04");
		// With app version 1.04, the new-version view appears and nothing is downloaded yet.
		string strAll = run.Send("wait 1", "dump");
		Assert.Contains("Frame/ViewCheckNewVersion state=Normal", strAll);
		Assert.DoesNotContain("Updated :", strAll);
		// BtnUpdate only logs an OpenURL and leaves the view open. BtnLater then continues to the
		// full download.
		string strOut = run.Send("click BtnUpdate");
		Assert.Contains("[OpenURL] http://robotapp.example/applink/?ln=2", strOut);
		strAll += strOut + (strOut = run.Send("click BtnLater", "wait 4", "dump"));
		Assert.Equal(46, _Count(strOut, "[Log] Updated : "));
		Assert.Contains("Frame/ViewGameStart state=Normal", strOut);
		Assert.DoesNotContain("ViewCheckNewVersion", strOut);
		Assert.DoesNotContain("[Exception]", strAll);
	}

	[Fact]
	public void ReviewVersionDownloadsOnlyTheListedRobotsAndOpensTheReviewNews()
	{
		string strData = PlayerRun.NewData();
		using PlayerRun run = new PlayerRun(strData, null, "--version", "0.99");
		// One script goes through Later, the start view and the main menu to the news. The web
		// view it opens must show the review page.
		string strAll = run.Send("wait 1", "click BtnLater", "wait 4", "click BtnEnter", "wait 1", "click BtnToNews", "wait 1", "dump");
		Assert.Contains("Frame/ViewWeb state=Normal url=http://robotapp.example/ar/?ln=2 ", strAll);
		Assert.DoesNotContain("[Player] no active", strAll);
		foreach (string strFile in Directory.GetFiles(s_strDlc, "*", SearchOption.AllDirectories))
		{
			string strPath = Path.GetRelativePath(s_strDlc, strFile);
			string strName = Path.GetFileName(strPath);
			// Atlas and Model files are wanted only when their names start with one of the five
			// prefixes in the pattern, RobotVersion files only for 000.csv, and every other stub
			// file always. Each one must exist in the data folder exactly when it is wanted.
			bool bWanted = strPath.Contains("/Atlas/") || strPath.Contains("/Model/") ? Regex.IsMatch(strName, "^(me1301a|me0111a|me1302a|me0114a|icon_000)[._]")
				: strPath.Contains("/RobotVersion/") ? strName == "000.csv" : true;
			Assert.True(bWanted == File.Exists(Path.Combine(strData, strPath)), strPath);
		}
		Assert.DoesNotContain("[Exception]", strAll);
	}

	[Fact]
	public void SkipLeavesTheLoadingViewForTheStartView()
	{
		string strData = PlayerRun.NewData();
		// With a seeded folder nothing needs fetching, so only the version check keeps the loading
		// view up.
		PlayerRun.SeedDownload(strData);
		using PlayerRun run = new PlayerRun(strData);
		// The check alone would still fill the bar at 1 s; Skip shows the start view already.
		string strAll = run.Send("wait 0.5", "send ViewLoading Skip", "wait 0.5", "dump");
		Assert.Contains("Frame/ViewGameStart state=", strAll);
		Assert.Contains("Frame/ViewGameStart/version text=\"V 1.05.07\"", strAll);
		Assert.DoesNotContain("Frame/ViewLoading", strAll);
		// A further wait shows that the loading view does not return and that nothing is fetched
		// after the skip.
		string strOut = run.Send("wait 3", "dump");
		Assert.Contains("Frame/ViewGameStart state=Normal", strOut);
		Assert.DoesNotContain("Frame/ViewLoading", strOut);
		Assert.DoesNotContain("Updated :", strAll += strOut);
		Assert.DoesNotContain("[Exception]", strAll);
	}

	[Fact]
	public void MainMenuShowsTheContentButtonsAndTheNewBadgeWhileARobotIsNew()
	{
		string strData = PlayerRun.NewData();
		Directory.CreateDirectory(Path.Combine(strData, "Saves"));
		// A saved state with me1301a both registered and new must show the SprtNew badge. The
		// fresh folder used for comparison has neither.
		File.WriteAllText(Path.Combine(strData, "Saves/PlayerState.json"), "{\"ListRobotRegistered\":[\"me1301a\"],\"ListNewRobot\":[\"me1301a\"]}");
		string strNew, strNone;
		using (PlayerRun run = new PlayerRun(strData)) strNew = _Menu(run);
		using (PlayerRun run = new PlayerRun(PlayerRun.NewData())) strNone = _Menu(run);
		foreach (string strUI in new[] { "Logo", "StartARHint", "BtnToNews", "BtnToGallery" })
			Assert.Contains("Frame/ViewGameMain/SprtBackGround/" + strUI, strNew);
		Assert.DoesNotContain("SprtBackGround/BtnToWeb", strNew);
		// Matching up to the newline checks the SprtNew node itself, not a child path. CR is
		// removed so the check holds with either line ending.
		Assert.Contains("Frame/ViewGameMain/SprtNew\n", strNew.Replace("\r", ""));
		Assert.DoesNotContain("SprtNew", strNone);
		Assert.DoesNotContain("[Exception]", strNew + strNone);
	}

	[Fact]
	public void NewsOpensTheWebViewAndExitOrEscapeGoesBack()
	{
		using PlayerRun run = new PlayerRun(PlayerRun.NewData());
		string strAll = _Menu(run);
		foreach (string strBack in new[] { "click BtnExit", "key Escape" })
		{
			// Three dumps per pass: the web view open, then hidden just after the back command,
			// then gone after a further second.
			string strOut = run.Send("click BtnToNews", "wait 1", "dump", strBack, "wait 0.1", "dump", "wait 1", "dump");
			// The split gives the text before the first dump at index 0 and the three dumps at 1
			// to 3. This relies on each dump listing Main Camera exactly once.
			string[] aDumps = strOut.Split("Main Camera");
			Assert.Contains("Frame/ViewWeb state=Normal url=http://robotapp.example/teach/ margins=0,200,0,0 visible=True", aDumps[1]);
			Assert.DoesNotContain("ViewGameMain", aDumps[1]);
			Assert.Contains("Frame/ViewWeb state=Hide url=http://robotapp.example/teach/ margins=0,200,0,0 visible=False", aDumps[2]);
			Assert.Contains("Frame/ViewGameMain state=Normal", aDumps[3]);
			Assert.DoesNotContain("ViewWeb", aDumps[3]);
			strAll += strOut;
		}
		Assert.DoesNotContain("[Exception]", strAll);
	}

	[Fact]
	public void EscapeAsksToLeaveNoOrEscapeStaysYesQuits()
	{
		using PlayerRun run = new PlayerRun(PlayerRun.NewData());
		string strAll = _Menu(run);
		foreach (string strClose in new[] { "click BtnNo", "key Escape" })
		{
			// The prompt is closed with BtnNo in one pass and with a second Escape in the other.
			// Both must leave the main menu in place, with the cancel sound logged between the two
			// dumps.
			string strOut = run.Send("key Escape", "wait 1", "dump", strClose, "wait 1", "dump");
			string[] aDumps = strOut.Split("Main Camera");
			Assert.Contains("Frame/ViewGameMain state=Normal", aDumps[1]);
			Assert.Contains("Frame/ViewLeaveGame state=Normal", aDumps[1]);
			Assert.Contains("Frame/ViewLeaveGame/LeaveUI/BtnYes", aDumps[1]);
			Assert.Contains("[Sound] ACBtnCancelClick", aDumps[1]);
			Assert.Contains("Frame/ViewGameMain state=Normal", aDumps[2]);
			Assert.DoesNotContain("ViewLeaveGame", aDumps[2]);
			strAll += strOut;
		}
		// A third Escape reopens the prompt so that BtnYes can be tested.
		strAll += run.Send("key Escape", "wait 1");
		string strEnd = run.Send("click BtnYes", "wait 1");
		// The cancel sound followed directly by [Quit], together with an exited run, shows that
		// Yes ends the game.
		Assert.Contains("[Sound] ACBtnCancelClick\n[Quit]", strEnd.Replace("\r", ""));
		Assert.True(run.HasExited);
		Assert.DoesNotContain("[Exception]", strAll + strEnd);
	}
}
