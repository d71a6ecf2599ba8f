/*
 * Checks in-process how the content indexes map bundle names to asset keys, written
 * 'bundle.unity3d:asset', and how ctrlAssetBundleMgr opens, caches and unloads bundles. Tests
 * point Application.persistentDataPath at a fresh folder, take a new manager from RulesTests.Fresh
 * and destroy it at the end. RulesTests.Out catches the exact log lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Bundle = ctrlAssetBundleMgr.ASSETBUNDLE_TYPE;

/// <summary>The content's indexes (the bundles' .csv files) and the asset bundle manager, in-process.</summary>
public class ContentIndexTests
{
	// Indexes built afresh from the current data folder: Instance keeps the first one of the process.
	class ModelIndex : ctrlDLCModelMgr { public ModelIndex() { _InitConstructor(); } }
	class AtlasIndex : ctrlAltasMgr { public AtlasIndex() { _InitConstructor(); } }

	static string Keys(IEnumerator<string> e) { List<string> l = new List<string>(); while (e.MoveNext()) l.Add(e.Current); return string.Join(" ", l); }

	/// <summary>
	/// Ordinal order, so the check depends neither on culture nor on the index's own order.
	/// </summary>
	static string Sorted(IEnumerable<string> e) { return string.Join(" ", e.OrderBy(s => s, StringComparer.Ordinal)); }

	[Fact]
	public void IndexesListEveryBundleKeyAndUnloadTheOldest()
	{
		string strData = PlayerRun.NewData();
		PlayerRun.SeedDownload(strData);
		// Set before the manager and the indexes are made, so they read this folder.
		Application.persistentDataPath = strData;
		ctrlAssetBundleMgr bundles = RulesTests.Fresh<ctrlAssetBundleMgr>();

		ctrlDLCUIMgr ui = new ctrlDLCUIMgr();
		ui.LoadUI();
		// Each UI bundle holds one prefab of its own name, except GallaryRobodex, which holds two.
		Assert.Equal(Sorted("BtnToGallery BtnToNews BtnToWeb GallaryLogo LeaveUI Logo StartARHint".Split(' ').Select(n => n + ".unity3d:" + n)
			.Concat(new[] { "GallaryRobodex.unity3d:GallaryRobodex_000", "GallaryRobodex.unity3d:GallaryRobodex_001" })), Sorted(ui.AllUIs));
		Assert.Equal("GallaryRobodex_000 GallaryRobodex_001", Keys(ui.GetUIInCsv("GallaryRobodex.unity3d")));
		Assert.Null(ui.GetUIInCsv("Nope.unity3d"));
		Assert.Null(ui.GetUIPrefab("LeaveUI.unity3d:Nope"));
		Assert.Equal("GallaryRobodex_001", ui.GetUIPrefab("GallaryRobodex.unity3d:GallaryRobodex_001").name);

		ModelIndex models = new ModelIndex();
		Assert.Equal(Sorted(new[] { "me0111a", "me0114a", "me0204a", "me1301a", "me1302a", "p01_cn" }.Select(n => n + "_model.unity3d:" + n)), Sorted(models.AllModels));
		Assert.Equal("p01_cn", Keys(models.GetModelInCsv("p01_cn_model.unity3d")));
		Assert.Null(models.GetModelInCsv("p01_model.unity3d"));
		Assert.Null(models.GetModelPrefab("me1301a_model.unity3d:p01"));
		GameObject gobjFirst = models.GetModelPrefab("me1301a_model.unity3d:me1301a"), gobjSecond = models.GetModelPrefab("me0111a_model.unity3d:me0111a");
		bundles.UnloadOneModelAssetBundle();
		// me1301a, loaded first, is the oldest: its prefab now compares equal to null, while
		// me0111a stays cached.
		Assert.True(gobjFirst == null);
		Assert.Same(gobjSecond, models.GetModelPrefab("me0111a_model.unity3d:me0111a"));
		Assert.True(models.GetModelPrefab("me1301a_model.unity3d:me1301a") is GameObject gobjAgain && gobjAgain != null && gobjAgain != gobjFirst);

		AtlasIndex atlases = new AtlasIndex();
		Assert.Equal("icon_000", Keys(atlases.GetAtlasInCsv("icon_000.unity3d")));
		Assert.Null(atlases.GetAtlasInCsv("icon_002.unity3d"));
		// A missing bundle and a bundle without that atlas each give null with their own error
		// line.
		Assert.Equal("[Error] Missing Assetbundle: p02.unity3d\n[Error] Missing Atlas: p01.unity3d:me1301a\n", RulesTests.Out(() =>
		{
			Assert.Null(atlases.GetCardAtlas("p02.unity3d:p02"));
			Assert.Null(atlases.GetCardAtlas("p01.unity3d:me1301a"));
		}));
		// Three card atlases are kept: the fourth unloads the first.
		UnityEngine.Object[] aCards = new[] { "me1301a", "me0111a", "me1302a", "me0114a" }.Select(n => atlases.GetCardAtlas(n + ".unity3d:" + n)).ToArray();
		// Four loads with room for three: me1301a's atlas now compares equal to null.
		Assert.Equal(new[] { false, true, true, true }, aCards.Select(o => o != null));
		Assert.Equal("me1301a", atlases.GetCardAtlas("me1301a.unity3d:me1301a").name);
		// A card bundle that fails to load is queued with no bundle: its turn to go unloads nothing.
		atlases.UnloadAllCardAtlasAssetbundles();
		File.Delete(strData + "/Android/Atlas/me0204a.unity3d");
		Assert.Null(atlases.GetCardAtlas("me0204a.unity3d:me0204a"));
		UnityEngine.Object card = atlases.GetCardAtlas("me1301a.unity3d:me1301a");
		atlases.GetCardAtlas("me0111a.unity3d:me0111a");
		atlases.GetCardAtlas("me1302a.unity3d:me1302a");
		// The queue holds me0204a with no bundle, then me1301a, me0111a and me1302a; the fourth
		// load pushes out the empty entry, so me1301a's atlas lives on until the full unload.
		Assert.True(card != null);
		atlases.UnloadAllCardAtlasAssetbundles();
		Assert.True(card == null);
		UnityEngine.Object.DestroyImmediate(bundles.gameObject);
	}

	[Fact]
	public void BundleManagerLoadsABundleOnceAndCallsEveryWaitingCallback()
	{
		// Reads straight from the content under stubs, not from a copied data folder.
		string strUI = PlayerRun.Root + "/stubs/dlc/Android/UI/";
		ctrlAssetBundleMgr bundles = RulesTests.Fresh<ctrlAssetBundleMgr>();
		string strBundle = strUI + "GallaryRobodex.unity3d";
		// One log line for three loads: the bundle is opened once, and the repeated asset comes
		// back as the same object.
		Assert.Equal("[Log] [ctrlAssetBundleMgr] Load UI AssetBundle: GallaryRobodex_000 (UnityEngine.GameObject)\n", RulesTests.Out(() =>
		{
			UnityEngine.Object first = bundles.LoadFromAssetBundle(Bundle.UI, strBundle, "GallaryRobodex_000");
			Assert.Same(first, bundles.LoadFromAssetBundle(Bundle.UI, strBundle, "GallaryRobodex_000"));
			Assert.Equal("GallaryRobodex_001", bundles.LoadFromAssetBundle(Bundle.UI, strBundle, "GallaryRobodex_001").name);
		}));
		string strOut = RulesTests.Out(() =>
		{
			Assert.Null(bundles.LoadFromAssetBundle(Bundle.UI, strBundle, "Nope"));
			Assert.Null(bundles.LoadFromAssetBundle(Bundle.UI, strUI + "Nope.unity3d", "Nope"));
		});
		// An asset missing from a bundle is a warning; a missing bundle is an error.
		Assert.Contains("[Warning] No Nope in " + strBundle + "\n", strOut);
		Assert.Contains("[Error] Missing AssetBundle: " + strUI + "Nope.unity3d\n", strOut);

		List<string> listCalls = new List<string>();
		bundles.LoadFromAssetBundleAsync(strUI + "Logo.unity3d", "Logo", o => listCalls.Add("1 " + o.name));
		bundles.LoadFromAssetBundleAsync(strUI + "Logo.unity3d", "Logo", o => listCalls.Add("2 " + o.name));
		// Neither callback runs before frames pass.
		Assert.Empty(listCalls);
		RulesTests.Frames(3);
		// After three frames both run, in request order.
		Assert.Equal(new[] { "1 Logo", "2 Logo" }, listCalls);
		bundles.LoadFromAssetBundleAsync(strUI + "Logo.unity3d", "Logo", o => listCalls.Add("3 " + o.name));
		// Once the bundle is loaded, a new request calls back at once.
		Assert.Equal(new[] { "1 Logo", "2 Logo", "3 Logo" }, listCalls);
		// A bundle that fails to load calls back with null, and is asked for anew next time.
		for (int i = 4; i < 6; i++)
		{
			// The for loop shares one i, but each callback runs during its own iteration's frames,
			// so it sees 4 and then 5.
			bundles.LoadFromAssetBundleAsync(strUI + "Nope.unity3d", "Nope", o => listCalls.Add(i + " " + (o == null)));
			RulesTests.Frames(3);
		}
		// Both tries call back with null: the failure is not remembered.
		Assert.Equal(new[] { "4 True", "5 True" }, listCalls.Skip(3));
		UnityEngine.Object.DestroyImmediate(bundles.gameObject);
	}

	[Fact]
	public void RobotVersionsComeFromEveryFileBelowTheirFolderButMetaOnes()
	{
		string strData = PlayerRun.NewData(), strDir = strData + "/Common/RobotVersion/";
		foreach (string strFile in new[] { "000.csv", "000.csv.meta", "sub/001.csv" })
		{
			Directory.CreateDirectory(Path.GetDirectoryName(strDir + strFile));
			// Each file holds one robot, 'me' followed by its path's length, so 000.csv gives me7,
			// the meta file me12 and sub/001.csv me11.
			File.WriteAllText(strDir + strFile, "me" + strFile.Length + ",1\n");
		}
		Application.persistentDataPath = strData;
		ctrlRobotVersionMgr versions = RulesTests.Fresh<ctrlRobotVersionMgr>();
		versions.ReloadSetting();
		// me12 is absent, so the meta file is skipped; the sub-folder's file counts, and the
		// version is its name without folder or extension.
		Assert.Equal("000:me7 001:me11", Sorted(versions.ListRobotVersions.Select(v => v.Version + ":" + string.Join(",", v.ListRobots.Select(r => r.RobotId)))));
		UnityEngine.Object.DestroyImmediate(versions.gameObject);
	}
}
