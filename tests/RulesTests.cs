/*
 * Runs game classes in-process on the stub engine, whose one scene all in-process tests share, so
 * tests that make GameObjects destroy them at the end. The helpers here serve the other test
 * classes too: Out catches console output, Frames steps the simulated engine and Fresh swaps a
 * singleton for a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules beneath the jobs, run in-process against the game's classes.</summary>
public class RulesTests
{
	/// <summary>
	/// Console.Out comes back even if act throws; '\r' is removed so expected strings can use '\n'
	/// alone.
	/// </summary>
	internal static string Out(Action act)
	{
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try { act(); } finally { Console.SetOut(old); }
		return sw.ToString().Replace("\r", "");
	}

	internal static void Frames(int iCount) { for (int i = 0; i < iCount; i++) Host.RunFrame(); }

	/// <summary>Drops the scene's T, so that Instance makes a new one and runs _InitStart again.</summary>
	internal static T Fresh<T>() where T : ptnSingletonMono<T>
	{
		// Reading Instance first makes a T if none exists, only to drop it; the second read makes
		// the fresh one.
		UnityEngine.Object.DestroyImmediate(ptnSingletonMono<T>.Instance.gameObject);
		return ptnSingletonMono<T>.Instance;
	}

	[Fact]
	public void PlayerStateKeepsNewRobotsInItsFile()
	{
		Application.persistentDataPath = PlayerRun.NewData();
		ctrlPlayerStateMgr state = Fresh<ctrlPlayerStateMgr>();
		Assert.False(state.IsAnyNewRobot());
		state.RegisterNewRobot("me1301a");
		state.RegisterNewRobot("p01");
		state.UnNewRobot("me1301a");
		state.RegisterNewRobot("me1301a");
		// Registering me1301a and p01 puts both in both lists; UnNewRobot takes me1301a from the
		// new list only; registering it again adds nothing. So the file holds both ids registered
		// and only p01 new, written at once.
		Assert.Equal("{\"ListRobotRegistered\":[\"me1301a\",\"p01\"],\"ListNewRobot\":[\"p01\"]}",
			File.ReadAllText(Path.Combine(Application.persistentDataPath, "Saves/PlayerState.json")));

		state = Fresh<ctrlPlayerStateMgr>();
		Assert.True(state.IsAnyNewRobot() && state.IsRobotRegistered("me1301a") && state.IsRobotNew("p01") && !state.IsRobotNew("me1301a"));
		state.UnNewRobot("p01");
		state = Fresh<ctrlPlayerStateMgr>();
		Assert.False(state.IsAnyNewRobot());
		UnityEngine.Object.DestroyImmediate(state.gameObject);
	}

	[Fact]
	public void SoundPoolRecyclesOneShotsAfterTheirLength()
	{
		GameObject gobjCamera = new GameObject("Main Camera") { tag = "MainCamera" };
		gobjCamera.AddComponent<Camera>();
		ctrlSoundMgr sound = Fresh<ctrlSoundMgr>();
		// Each clip is 4410 samples at 44100 Hz, so it lasts 0.1 seconds.
		AudioClip clipLoop = AudioClip.Create("Loop", 4410, 1, 44100, false), clipShot = AudioClip.Create("Shot", 4410, 1, 44100, false);
		int iSources = gobjCamera.GetComponentsInChildren<AudioSource>().Length;
		AudioPlayer loop = null, shot = null;
		string strOut = Out(() =>
		{
			loop = sound.Play(clipLoop, true);
			shot = sound.Play(clipShot);
			for (int i = 0; i < 3; i++) sound.Play(clipShot);
		});
		Assert.Equal("[Sound] Loop\n" + string.Concat(Enumerable.Repeat("[Sound] Shot\n", 4)), strOut);
		// Five plays add one AudioSource under the camera.
		Assert.Equal(iSources + 1, gobjCamera.GetComponentsInChildren<AudioSource>().Length);
		Frames(2);
		Assert.True(shot.IsInUse);
		Frames(2);
		// Two frames in, the shot still plays; two more and it is free, while the loop stays in
		// use.
		Assert.False(shot.IsInUse);
		Assert.True(loop.IsInUse);
		// The freed player is handed out again with no new source.
		Assert.Same(shot, sound.Play(clipShot));
		Assert.Equal(iSources + 1, gobjCamera.GetComponentsInChildren<AudioSource>().Length);

		poolContainer<objInPool> pool = new poolContainer<objInPool>(1, false);
		objInPool first = pool.GetFreeObject();
		// A pool of one, as built here, gives null while its only object is out.
		Assert.Null(pool.GetFreeObject());
		pool.Recycle(first);
		Assert.Same(first, pool.GetFreeObject());
		UnityEngine.Object.DestroyImmediate(sound.gameObject);
		UnityEngine.Object.DestroyImmediate(gobjCamera);
	}

	public class TestView : ctrlView
	{
		/// <summary>
		/// Show and Hide only fire triggers; the view counts as ended when the animator's current
		/// state hash equals SHDisapeared.
		/// </summary>
		public override void Show() { Animator.SetTrigger("tgrShow"); }
		public override void Hide() { Animator.SetTrigger("tgrHide"); }
		public override bool IsEnd() { return Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == utilConstNumber.SHDisapeared; }
	}

	/// <summary>
	/// Makes an inactive child of the frame whose animator goes from Disappeared to Show on
	/// tgrShow, from Show to Normal after 0.3 s, from Normal to Hide on tgrHide and from Hide to
	/// Disappeared after 0.3 s.
	/// </summary>
	static TestView View(Transform transFrame, string strName)
	{
		GameObject gobj = new GameObject(strName);
		gobj.transform.parent = transFrame;
		gobj.SetActive(false);
		RuntimeAnimatorController controller = new RuntimeAnimatorController("Disappeared");
		controller.AddTrigger("Disappeared", "tgrShow", "Show");
		controller.AddTrigger("Normal", "tgrHide", "Hide");
		controller.AddTimed("Show", 0.3f, "Normal");
		controller.AddTimed("Hide", 0.3f, "Disappeared");
		gobj.AddComponent<Animator>().runtimeAnimatorController = controller;
		return gobj.AddComponent<TestView>();
	}

	[Fact]
	public void FrameKeepsAStackOfViews()
	{
		ctrlFrame frame = new GameObject("Frame").AddComponent<ctrlFrame>();
		GameObject gobjBack = new GameObject("BtnPrevious");
		gobjBack.transform.parent = frame.transform;
		frame.BtnPrevious = gobjBack.AddComponent<UIButton>();
		TestView a = View(frame.transform, "A"), b = View(frame.transform, "B"), c = View(frame.transform, "C"), d = View(frame.transform, "D");
		// The active views with their animator states, after the switch has had time to end.
		string After(Action act)
		{
			act();
			Frames(45);
			return string.Join(" ", new[] { a, b, c, d }.Where(v => v.gameObject.activeSelf).Select(v => v.name + ":" + v.Animator.stateName));
		}
		Assert.Equal("A:Normal", After(() => frame.PushView(a)));
		// With only the root A, the back button is hidden; it shows once B is above.
		Assert.False(gobjBack.activeSelf);
		Assert.Equal("B:Normal", After(() => frame.PushView(b)));
		Assert.True(gobjBack.activeSelf);
		Assert.Equal("B:Normal C:Normal", After(() => frame.PushViewNoHidePrevious(c)));
		Assert.Equal("B:Normal", After(() => frame.PopView()));
		// PushViewAndRemoveLast swaps B for D, so popping D goes straight back to A.
		Assert.Equal("D:Normal", After(() => frame.PushViewAndRemoveLast(d)));
		Assert.Equal("A:Normal", After(() => frame.PopView()));
		Assert.False(gobjBack.activeSelf);
		// Popping the root does nothing while PopRootView is off.
		Assert.Equal("A:Normal", After(() => frame.PopView()));
		After(() => frame.PushView(b));
		Assert.Equal("C:Normal", After(() => frame.PushView(c)));
		// With A, B and C stacked, PopViewNoShowPrevious drops C and leaves B hidden, so no view
		// is active.
		Assert.Equal("", After(() => frame.PopViewNoShowPrevious()));
		Assert.Equal("C:Normal", After(() => frame.PushView(c)));
		Assert.Equal("A:Normal", After(() => frame.PopToRoot()));
		// JumpTo keeps the root and the old top (B) under the pushed views.
		After(() => frame.PushView(b));
		Assert.Equal("C:Normal", After(() => frame.JumpTo(c, new List<ctrlView> { d })));
		Assert.Equal("D:Normal", After(() => frame.PopView()));
		Assert.Equal("B:Normal", After(() => frame.PopView()));
		Assert.Equal("A:Normal", After(() => frame.PopView()));
		frame.PopRootView = true;
		// With PopRootView on, the root itself goes and nothing stays shown.
		Assert.Equal("", After(() => frame.PopView()));
		UnityEngine.Object.DestroyImmediate(frame.gameObject);
	}

	[Fact]
	public void Md5OfStringsBytesAndFiles()
	{
		string strFile = Path.Combine(PlayerRun.NewData(), "abc.txt");
		File.WriteAllText(strFile, "abc");
		// The string, its bytes and a file holding it give the same lower-case hex.
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", utilMD5.GetMd5Hash("abc"));
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", utilMD5.GetMd5Hash(new byte[] { 97, 98, 99 }));
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", utilMD5.GetFileMd5Hash(strFile));
		// The hash let go of the file: it opens for writing with no sharing.
		new FileStream(strFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
		// A missing file gives an empty string, not an exception.
		Assert.Equal("", utilMD5.GetFileMd5Hash(strFile + ".missing"));
		Assert.True(utilMD5.VerifyMd5Hash("abc", "900150983CD24FB0D6963F7D28E17F72"));
		Assert.False(utilMD5.VerifyMd5Hash("abd", "900150983cd24fb0d6963f7d28e17f72"));
	}

	[Fact]
	public void CsvReaderRowsAndCells()
	{
		string strFile = Path.Combine(PlayerRun.NewData(), "t.csv");
		File.WriteAllText(strFile, "1,2\n3,x\n");
		// A cell that is not a number reads as 0.
		Assert.Equal(new float[,] { { 1, 2 }, { 3, 0 } }, utilCsvReader.ReadFloat(strFile));
		Assert.Equal(new string[,] { { "1", "2" }, { "3", "x" } }, utilCsvReader.ReadString(strFile));
		File.WriteAllText(strFile, "a,b\nc,d");
		// From a file, a last line with no newline is dropped, so 'c,d' is missing.
		Assert.Equal(new string[,] { { "a", "b" } }, utilCsvReader.ReadString(strFile));
		Assert.Null(utilCsvReader.ReadString(strFile + ".missing"));
		// From bytes or a text asset, the piece after the last newline is a row of its own.
		Assert.Equal(new float[,] { { 1, 2 }, { 3, 0 }, { 0, 0 } }, utilCsvReader.ReadFloat(System.Text.Encoding.UTF8.GetBytes("1,2\n3,x\n")));
		string strName = "csv" + Guid.NewGuid().ToString("N");
		// Resources.Load looks in a Resources folder beside the test binaries; the random name
		// keeps runs apart, and the file is deleted afterwards.
		string strAsset = Path.Combine(AppContext.BaseDirectory, "Resources", strName + ".csv");
		File.WriteAllText(strAsset, "1,2\n3,4\n");
		Assert.Equal(new float[,] { { 1, 2 }, { 3, 4 }, { 0, 0 } }, utilCsvReader.ReadFloat((TextAsset)Resources.Load(strName)));
		File.Delete(strAsset);
	}

	[Fact]
	public void FileListsLayersAndLogLevels()
	{
		string strDir = PlayerRun.NewData();
		Directory.CreateDirectory(Path.Combine(strDir, "sub"));
		foreach (string strFile in new[] { "a.csv", "a.csv.meta", "b.txt", "p.prefab", "p.prefab.meta", "sub/c.csv", "sub/q.prefab" })
			File.WriteAllText(Path.Combine(strDir, strFile), "");
		List<string> list = new List<string> { "old" };
		utilFile.ListFiles(strDir, "", ".csv", ref list);
		// ListFiles clears the list first ('old' is gone), takes top-level files of that extension
		// only and returns their names without it.
		Assert.Equal(new[] { "a" }, list);
		// ListPrefabs also looks into sub-folders and skips .meta files.
		Assert.Equal(new[] { "p", "q" }, utilFile.ListPrefabs(strDir));

		// Naming layer 9 Model lets ChangeLayersRecursively set root, child and leaf to 9 by that
		// name.
		LayerMask.SetLayerName(9, "Model");
		GameObject gobjRoot = new GameObject("Root"), gobjChild = new GameObject("Child"), gobjLeaf = new GameObject("Leaf");
		gobjChild.transform.parent = gobjRoot.transform;
		gobjLeaf.transform.parent = gobjChild.transform;
		gobjRoot.transform.ChangeLayersRecursively("Model");
		Assert.Equal(new[] { 9, 9, 9 }, new[] { gobjRoot.layer, gobjChild.layer, gobjLeaf.layer });
		UnityEngine.Object.DestroyImmediate(gobjRoot);

		Assert.Equal("[Log] a\n[Warning] b\n[Error] c\n", Out(() =>
		{
			utilDebug.Log(utilDebug.EM_LOG_LEVEL.COMMON, "a");
			utilDebug.Log(utilDebug.EM_LOG_LEVEL.WARNNING, "b");
			utilDebug.Log(utilDebug.EM_LOG_LEVEL.ERROR, "c");
			// A level outside the three prints nothing.
			utilDebug.Log((utilDebug.EM_LOG_LEVEL)3, "d");
		}));
	}

	public class JsonProbe
	{
		/// <summary>
		/// Only members marked true are written: Off is marked false and Plain not at all.
		/// </summary>
		[attrJsonSerializerAttribute(true)] public List<string> Items = new List<string> { "x" };
		[attrJsonSerializerAttribute(true)] public string Kept = "k";
		[attrJsonSerializerAttribute(false)] public string Off = "o";
		public string Plain = "p";
	}

	[Fact]
	public void JsonReadsAndWritesOnlyMarkedMembers()
	{
		string strFile = Path.Combine(PlayerRun.NewData(), "probe.json");
		jsonWriter.Write(strFile, new JsonProbe { Items = new List<string> { "a", "b" }, Off = "O", Plain = "P" });
		Assert.Equal("{\"Items\":[\"a\",\"b\"],\"Kept\":\"k\"}", File.ReadAllText(strFile));

		JsonProbe probe = new JsonProbe();
		jsonReader.Read(strFile, ref probe);
		Assert.Equal(new[] { "a", "b" }, probe.Items);
		// Reading fills marked members only, so Kept takes K while Off and Plain keep their
		// defaults; a key left out, like Items here, leaves its member as it was.
		jsonReader.Read(System.Text.Encoding.UTF8.GetBytes("{\"Kept\":\"K\",\"Off\":\"O\",\"Plain\":\"P\"}"), ref probe);
		jsonReader.Read(strFile + ".missing", ref probe);
		Assert.Equal("a b K o p", string.Join(" ", probe.Items) + " " + probe.Kept + " " + probe.Off + " " + probe.Plain);
	}
}
