// The player: does the engine's part for the game's scripts. It builds the scene that Unity's scene
// would hold, runs frames of 1/30 s and reads one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Vuforia;

public static class Program
{
	public static int Main(string[] args)
	{
		// Invariant culture, so float.Parse in wait and touch and the number text in dump use a
		// point as the decimal separator whatever the machine's locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Options come as name and value pairs: an unknown name is skipped together with its
		// value, and a lone last argument is ignored.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--dlc": utilURLs.UrlDLCFtp = args[i + 1]; break;
				case "--data": Application.persistentDataPath = args[i + 1]; break;
				case "--version": Application.version = args[i + 1]; break;
				case "--language": Application.systemLanguage = Enum.Parse<SystemLanguage>(args[i + 1]); break;
			}
		}
		LayerMask.SetLayerName(8, "Scene");
		LayerMask.SetLayerName(9, "Model");
		Scene.Build();

		string strLine;
		// Runs until standard input ends or a frame sets Application.isQuitting; a blank line
		// splits into no words and is skipped.
		while (!Application.isQuitting && (strLine = Console.ReadLine()) != null)
		{
			string[] aWords = strLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (aWords.Length > 0) _Run(aWords);
		}
		return 0;
	}

	private static void _Run(string[] aWords)
	{
		switch (aWords[0])
		{
			case "wait":
				// Seconds become whole frames at FramesPerSecond: at 30, wait 0.1 runs 3 frames,
				// while wait 0.01 rounds to 0 and runs none.
				int iFrames = (int)Math.Round(float.Parse(aWords[1]) * Host.FramesPerSecond);
				for (int i = 0; i < iFrames && !Application.isQuitting; i++) _Frame();
				break;
			case "click":
				// Only an active button is found; it is held Pressed for one frame so that scripts
				// reading its state see the press, and then OnClick is sent.
				UIButton btn = _Find(aWords[1])?.GetComponent<UIButton>();
				if (btn == null) { _NotFound(aWords[1]); break; }
				btn.state = UIButtonColor.State.Pressed;
				_Frame();
				btn.state = UIButtonColor.State.Normal;
				btn.gameObject.SendMessage("OnClick");
				break;
			case "key":
				_Frame(Enum.Parse<KeyCode>(aWords[1]));
				break;
			case "touch":
				// Words after touch are x y pairs: touch 10 20 30 40 gives two touches, and an odd
				// last number is dropped by the integer division.
				Vector2[] aTouches = new Vector2[(aWords.Length - 1) / 2];
				for (int i = 0; i < aTouches.Length; i++) aTouches[i] = new Vector2(float.Parse(aWords[1 + 2 * i]), float.Parse(aWords[2 + 2 * i]));
				_Frame(KeyCode.None, aTouches);
				break;
			case "track":
				TrackableBehaviour marker = _Find(aWords[1])?.GetComponent<TrackableBehaviour>();
				if (marker == null) { _NotFound(aWords[1]); break; }
				// An exception from the status change is printed, and the loop goes on.
				_Guard(() => marker.SetStatus(TrackableBehaviour.Status.TRACKED));
				break;
			case "send":
				GameObject gobj = _Find(aWords[1]);
				if (gobj == null) { _NotFound(aWords[1]); break; }
				gobj.SendMessage(aWords[2]);
				break;
			case "dump":
				// Prints one line per active object, each followed by its children.
				foreach (GameObject gobjRoot in Host.Roots.ToArray()) _Dump(gobjRoot, string.Empty);
				break;
			default:
				Console.WriteLine("[Player] unknown command: " + aWords[0]);
				break;
		}
	}

	private static void _Frame(KeyCode key = KeyCode.None, Vector2[] aTouches = null)
	{
		// Keys and touches are set for this frame only; the next plain frame passes empty arrays
		// and so releases them.
		Input.SetFrame(key == KeyCode.None ? new KeyCode[0] : new[] { key }, aTouches ?? new Vector2[0]);
		Host.RunFrame();
	}

	private static void _Guard(Action action)
	{
		try { action(); }
		catch (Exception ex) { Console.WriteLine("[Exception] " + ex); }
	}

	private static void _NotFound(string strName) { Console.WriteLine("[Player] no active " + strName); }

	/// <summary>The first active GameObject of that name, parents before children.</summary>
	private static GameObject _Find(string strName)
	{
		foreach (GameObject gobjRoot in Host.Roots.ToArray())
		{
			GameObject gobj = _Find(gobjRoot, strName);
			if (gobj != null) return gobj;
		}
		return null;
	}

	private static GameObject _Find(GameObject gobj, string strName)
	{
		// An inactive object hides its whole subtree, even children that are active themselves.
		if (!gobj.activeSelf) return null;
		if (gobj.name == strName) return gobj;
		foreach (Transform trans in gobj.transform)
		{
			GameObject gobjFound = _Find(trans.gameObject, strName);
			if (gobjFound != null) return gobjFound;
		}
		return null;
	}

	private static void _Dump(GameObject gobj, string strParent)
	{
		if (!gobj.activeSelf) return;
		string strPath = strParent + gobj.name;
		List<string> listParts = new List<string> { strPath };
		Transform trans = gobj.transform;
		if (gobj.layer != 0) listParts.Add("layer=" + gobj.layer);
		// Only values that differ from the default are printed, so a line with just a path means
		// layer 0, an untouched transform and none of the listed components.
		if (trans.localPosition != Vector3.zero) listParts.Add("pos=" + trans.localPosition);
		if (trans.localRotation.eulerAngles != Vector3.zero) listParts.Add("rot=" + trans.localRotation.eulerAngles);
		if (trans.localScale != Vector3.one) listParts.Add("scale=" + trans.localScale);
		if (gobj.GetComponent<UILabel>() is UILabel label) listParts.Add("text=\"" + label.text + "\"");
		if (gobj.GetComponent<UISprite>() is UISprite sprite)
		{
			listParts.Add("sprite=" + sprite.spriteName);
			if (sprite.atlas != null) listParts.Add("atlas=" + sprite.atlas.name);
			listParts.Add("width=" + sprite.width);
			// Each channel gets at most three decimals: 0.5 gives 0.5, 1 gives 1 and 0.33333 gives
			// 0.333.
			listParts.Add("color=" + sprite.color.r.ToString("0.###") + "," + sprite.color.g.ToString("0.###") + "," + sprite.color.b.ToString("0.###") + "," + sprite.color.a.ToString("0.###"));
		}
		if (gobj.GetComponent<Animator>() is Animator anim && anim.stateName != null) listParts.Add("state=" + anim.stateName);
		// Printed only when the viewport rect starts away from the origin; the detail view's
		// ModelCamera gives rect=0.5,0.2,0.5,0.6.
		if (gobj.GetComponent<Camera>() is Camera cam && cam.rect.position != Vector2.zero) listParts.Add("rect=" + cam.rect.x + "," + cam.rect.y + "," + cam.rect.width + "," + cam.rect.height);
		if (gobj.GetComponent<WebViewObject>() is WebViewObject web)
			listParts.Add("url=" + web.Url + " margins=" + string.Join(",", web.Margins) + " visible=" + web.Visibility);
		Console.WriteLine(string.Join(" ", listParts));
		// Children's paths join with a slash, as in Frame/ViewAR/HowToPlay.
		foreach (Transform transChild in trans) _Dump(transChild.gameObject, strPath + "/");
	}
}
