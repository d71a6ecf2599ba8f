// Stand-in for the web-view plug-in's WebViewObject: there is no browser; it keeps and shows the url,
// the margins and the visibility.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }
	public int[] Margins { get; private set; } = new int[4];
	public bool Visibility { get; private set; }

	public void Init(Action<string> cb = null, bool transparent = false, string ua = "") { }

	public void LoadURL(string url) { Url = url; }

	public void SetMargins(int left, int top, int right, int bottom) { Margins = new[] { left, top, right, bottom }; }

	public void SetVisibility(bool v) { Visibility = v; }
}
