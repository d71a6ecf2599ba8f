/*
 * Holds the content download address and the local folders, all under
 * Application.persistentDataPath, which the player sets with --data, along with version values and
 * flags.
 */
using UnityEngine;

public static class utilURLs
{
	public static string UrlDLCFtp = "http://robotapp.example/dlc/";
	public static string FileDLCVersionFile = "VersionFile.json";

	public static string FolderDLC
	{
		get { return Application.persistentDataPath; }
	}

	public static string FolderDLCPlatform
	{
		// Any platform other than iPhone gets the Android folder: with data path /tmp/d, a desktop
		// run gives /tmp/d/Android/.
		get { return FolderDLC + (Application.platform == RuntimePlatform.IPhonePlayer ? "/iOS/" : "/Android/"); }
	}

	public static string FolderDLCCommon
	{
		get { return FolderDLC + "/Common/"; }
	}

	public static string FolderSaves
	{
		get { return Application.persistentDataPath + "/Saves"; }
	}

	public static string UrlOfNews = string.Empty;
	public static string UrlNewVersion = string.Empty;
	public static string AssetVersion = "00";

	public static bool isHaveNewVersion = false;
	public static bool isReviewState = false;
	public static bool isShowNewsIcon = false;
}
