/*
 * Runs the player on a seeded data folder whose save file marks chosen robots registered and new.
 * It walks the menu into the gallery and the robot detail, and checks the dumped scene lines and
 * the log. Registered robots are drawn white and open a detail; the others are grey and do
 * nothing. The last test counts the 'Unload' log lines to show that models and card atlases are
 * kept three at a time and freed back in the menu.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The gallery, the robot detail and the cached models and card atlases, through the player.</summary>
public class GalleryTests
{
	private const string Sv = "Frame/ViewGallary/SvRobots/";
	private const string Detail = "Frame/ViewGallaryDetail/";

	/// <summary>A complete download and a player state with these robots registered and new.</summary>
	private static string _Data(string strRegistered, string strNew)
	{
		string strData = PlayerRun.NewData();
		PlayerRun.SeedDownload(strData);
		Directory.CreateDirectory(Path.Combine(strData, "Saves"));
		// The lists are spliced in raw: callers pass quoted ids joined by commas, or an empty
		// string for an empty list.
		File.WriteAllText(Path.Combine(strData, "Saves/PlayerState.json"), "{\"ListRobotRegistered\":[" + strRegistered + "],\"ListNewRobot\":[" + strNew + "]}");
		return strData;
	}

	private static string _Send(PlayerRun run, params string[] aCommands)
	{
		string strOut = run.Send(aCommands);
		Assert.DoesNotContain("[Exception]", strOut);
		return strOut;
	}

	/// <summary>
	/// Drops any '\r' so whole lines can be compared exactly.
	/// </summary>
	private static string[] _Lines(string strOut) { return strOut.Split('\n').Select(s => s.TrimEnd('\r')).ToArray(); }

	[Fact]
	public void GalleryLaysOutVersionsAndIconsAndRefreshesRegistrations()
	{
		using PlayerRun run = new PlayerRun(_Data("\"me1301a\",\"p01\"", "\"me1301a\""));
		string[] aLines = _Lines(_Send(run, "wait 4", "click BtnEnter", "wait 1", "click BtnToGallery", "wait 1", "dump"));
		// Two version headers run down the list; only the text up to the first ')', the name and
		// position, is compared.
		Assert.Equal(new[] { Sv + "GallaryRobodex pos=(0, 225, 0)", Sv + "GallaryRobodex pos=(0, -288, 0)" },
			aLines.Where(s => s.StartsWith(Sv + "GallaryRobodex")).Select(s => s.Substring(0, s.IndexOf(')') + 1)));
		const string strWhite = " width=100 color=1,1,1,1", strGrey = " width=100 color=0.588,0.588,0.588,1";
		// Icons go three to a row, 210 apart in x and 200 in y; each version's first row sits 142
		// below its header, 225 to 83 and -288 to -430.
		Assert.Contains(Sv + "me1301a pos=(-210, 83, 0) sprite=me1301a atlas=icon_000" + strWhite, aLines);
		Assert.Contains(Sv + "me0111a pos=(0, 83, 0) sprite=me0111a atlas=icon_000" + strGrey, aLines);
		Assert.Contains(Sv + "me1302a pos=(210, 83, 0) sprite=me1302a atlas=icon_000" + strGrey, aLines);
		Assert.Contains(Sv + "me0114a pos=(-210, -117, 0) sprite=me0114a atlas=icon_000" + strGrey, aLines);
		Assert.Contains(Sv + "p01 pos=(0, -117, 0) sprite=p01 atlas=icon_000" + strWhite, aLines);
		Assert.Contains(Sv + "me0204a pos=(-210, -430, 0) sprite=me0204a atlas=icon_001" + strGrey, aLines);
		// Only me1301a wears the badge, being the only id the save lists as new.
		Assert.Equal(new[] { Sv + "me1301a/SprtNew" }, aLines.Where(s => s.Contains("/SprtNew")).Select(s => s.Split(' ')[0]));

		string strOut = _Send(run, "click me0111a", "wait 1", "dump");
		Assert.DoesNotContain("[Sound]", strOut);
		Assert.Contains("Frame/ViewGallary state=Normal", strOut);
		Assert.DoesNotContain("ViewGallaryDetail", strOut);

		// Escape held for a second goes back once: the menu does not go on to ask to leave.
		strOut = _Send(run, Enumerable.Repeat("key Escape", 30).Concat(new[] { "wait 1", "dump" }).ToArray());
		Assert.Contains("Frame/ViewGameMain state=Normal", strOut);
		Assert.DoesNotContain("ViewLeaveGame", strOut);
		// Scanning me0111a in AR registers it and marks it new; back in the gallery its icon turns
		// white with a badge, so the gallery redraws on return.
		aLines = _Lines(_Send(run, "click BtnToAR", "wait 1", "track me0111a_2", "key Escape", "wait 1", "click BtnToGallery", "wait 1", "dump"));
		Assert.Contains(Sv + "me0111a pos=(0, 83, 0) sprite=me0111a atlas=icon_000" + strWhite, aLines);
		Assert.Contains(aLines, s => s.StartsWith(Sv + "me0111a/SprtNew"));
	}

	[Fact]
	public void DetailShowsCardModelPagesAndTurnsAndClearsNew()
	{
		string strData = _Data("\"me1301a\",\"p01\"", "\"me1301a\"");
		using (PlayerRun run = new PlayerRun(strData))
		{
			Assert.Contains("Frame/ViewGameMain/SprtNew", _Send(run, "wait 4", "click BtnEnter", "wait 1", "dump"));
			string[] aLines = _Lines(_Send(run, "click BtnToGallery", "wait 1", "click me1301a", "wait 1", "dump"));
			// Page sprites are named by id, language tag and side, here me1301a_cn_A and _B, in
			// the atlas named by the id.
			Assert.Contains(Detail + "TransSvRobot/Pages/SprtPage0/SPFront sprite=me1301a_cn_A atlas=me1301a width=100 color=1,1,1,1", aLines);
			Assert.Contains(Detail + "TransSvRobot/Pages/SprtPage1/SPBack sprite=me1301a_cn_B atlas=me1301a width=100 color=1,1,1,1", aLines);
			// aLines holds whole lines, so this exact match also shows that the model has no turn
			// yet.
			Assert.Contains(Detail + "ModelRoot/me1301a layer=9 pos=(0, -0.1, 0)", aLines);
			Assert.Contains(Detail + "TransSvRobot", aLines);
			// The model camera stays one screen to the right until the pages pass -1080.
			Assert.Contains(Detail + "ModelCamera rect=1.5,0.2,0.5,0.6", aLines);
			// Opening the detail clears the new flag in the save file at once.
			Assert.Contains("\"ListNewRobot\":[]", File.ReadAllText(Path.Combine(strData, "Saves/PlayerState.json")));

			// Each right page slides the pages 900 to the left.
			Assert.Contains(Detail + "TransSvRobot pos=(-900, 0, 0)", _Lines(_Send(run, "click BtnRightPage", "dump")));
			aLines = _Lines(_Send(run, "click BtnRightPage", "click BtnRightPage", "dump"));
			Assert.Contains(Detail + "TransSvRobot pos=(-1800, 0, 0)", aLines);
			// At -1800 the pages are past -1080, so the camera's x moves from 1.5 to 0.5, onto the
			// screen.
			Assert.Contains(Detail + "ModelCamera rect=0.5,0.2,0.5,0.6", aLines);
			aLines = _Lines(_Send(run, "click BtnLeftPage", "wait 0.1", "dump"));
			Assert.Contains(Detail + "TransSvRobot pos=(-900, 0, 0)", aLines);
			Assert.Contains(Detail + "ModelCamera rect=1.5,0.2,0.5,0.6", aLines);

			Assert.Contains(Detail + "ModelRoot/me1301a layer=9 pos=(0, -0.1, 0) rot=(0, 10, 0)", _Lines(_Send(run, "click BtnTurnLeft", "dump")));
			// Left then right is back to zero, and a zero turn prints no rot at all.
			Assert.Contains(Detail + "ModelRoot/me1301a layer=9 pos=(0, -0.1, 0)", _Lines(_Send(run, "click BtnTurnRight", "dump")));
			Assert.Contains(Detail + "ModelRoot/me1301a layer=9 pos=(0, -0.1, 0) rot=(0, 350, 0)", _Lines(_Send(run, "click BtnTurnRight", "dump")));

			Assert.Contains("Frame/ViewGallary state=Normal", _Send(run, "key Escape", "wait 1", "dump"));
			string strOut = _Send(run, "key Escape", "wait 1", "dump");
			Assert.Contains("Frame/ViewGameMain state=Normal", strOut);
			// Back in the menu the badge is gone: no robot is new any more.
			Assert.DoesNotContain("SprtNew", strOut);

			aLines = _Lines(_Send(run, "click BtnToGallery", "wait 1", "click p01", "wait 1", "click BtnRightPage", "click BtnRightPage", "dump"));
			Assert.Contains(Detail + "TransSvRobot pos=(-900, 0, 0)", aLines);
			// p01 stops at the second page and has no model: the second right click stays at -900,
			// with no third page and nothing under ModelRoot.
			Assert.DoesNotContain(aLines, s => s.Contains("SprtPage2") || s.StartsWith(Detail + "ModelRoot/"));
		}
		using (PlayerRun run = new PlayerRun(_Data("\"me1301a\"", ""), null, "--language", "ChineseTraditional"))
		{
			string strOut = _Send(run, "wait 4", "click BtnEnter", "wait 1", "click BtnToGallery", "wait 1", "click me1301a", "wait 1", "dump");
			Assert.Contains("SPFront sprite=me1301a_tw_A atlas=me1301a", strOut);
			Assert.Contains("SPBack sprite=me1301a_tw_B atlas=me1301a", strOut);
		}
	}

	[Fact]
	public void ModelsAndCardAtlasesAreCachedThreeAtATimeAndFreedInTheMenu()
	{
		using PlayerRun run = new PlayerRun(_Data("\"me1301a\",\"me0111a\",\"me1302a\",\"me0114a\"", ""));
		string strOut = _Send(run, "wait 4", "click BtnEnter", "wait 1", "click BtnToGallery", "wait 1",
			"click me1301a", "wait 1", "key Escape", "wait 1", "click me0111a", "wait 1", "key Escape", "wait 1",
			"click me1302a", "wait 1", "key Escape", "wait 1");
		// Three details fill the cache without any unloading.
		Assert.DoesNotContain("Unload", strOut);
		strOut = _Send(run, "click me0114a", "wait 1");
		Assert.Contains("[Log] [ctrlAssetBundleMgr] Unload Model Assetbundle: me1301a", strOut);
		Assert.Contains("[Log] [ctrlAssetBundleMgr] Unload Card Assetbundle: me1301a", strOut);
		// The fourth detail unloads the oldest, me1301a, once as a model and once as a card atlas:
		// exactly two Unload lines.
		Assert.Equal(2, _Lines(strOut).Count(s => s.Contains("Unload")));

		// Two Escapes reach the menu, which frees the three left.
		strOut = _Send(run, "key Escape", "wait 1", "key Escape", "wait 1");
		foreach (string strId in new[] { "me0111a", "me1302a", "me0114a" })
		{
			Assert.Contains("[Log] [ctrlAssetBundleMgr] Unload Model Assetbundle: " + strId, strOut);
			Assert.Contains("[Log] [ctrlAssetBundleMgr] Unload Card Assetbundle: " + strId, strOut);
		}
		// The cache is empty: the model is loaded from its bundle again.
		strOut = _Send(run, "click BtnToGallery", "wait 1", "click me0111a", "wait 1");
		Assert.Contains("[Log] [ctrlAssetBundleMgr] Load MODEL AssetBundle: me0111a", strOut);
		Assert.DoesNotContain("Unload", strOut);
	}
}
