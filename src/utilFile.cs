/*
 * File-listing helpers that collect file names, without path or extension, from a folder. Prefab
 * listing walks subfolders depth first into one shared static list. ListFiles looks only at the
 * given folder and fills the caller's list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class utilFile
{
	public const string m_strExtPrefab = ".prefab";
	public const string m_strExtMeta = ".meta";

	private static List<string> m_listPrefabs = null;
	
	public static List<string> ListPrefabs(string strPath)
	{
		if(m_listPrefabs == null)
		{
			m_listPrefabs = new List<string>();
		}
		// The same list object is returned on every call and cleared here, so a caller holding an
		// earlier result sees it change.
		m_listPrefabs.Clear();
		
		_ListPrefabsInFolder(strPath);
		return m_listPrefabs;
	}
	
	private static void _ListPrefabsInFolder(string strPath)
	{
		string[] sFiles = System.IO.Directory.GetFiles(strPath);
		foreach (string strFile in sFiles)
		{
			// These are substring tests: 'Door.prefab' yields 'Door', while 'Door.prefab.meta' is
			// skipped by the .meta check.
			if(strFile.Contains(m_strExtPrefab) && !strFile.Contains(m_strExtMeta))
			{
				m_listPrefabs.Add(System.IO.Path.GetFileNameWithoutExtension(strFile));
			}
		}
		
		string[] subDirs = System.IO.Directory.GetDirectories(strPath);
		foreach (string path in subDirs)
		{
			_ListPrefabsInFolder(path);
		}
	}
	
	/// <summary>
	/// Does not clear m_listPrefabs, so its results are appended to whatever the list already
	/// holds.
	/// </summary>
	private static void _ListPrefabsInFolderContainsName(string strPath, string strName)
	{
		string[] sFiles = System.IO.Directory.GetFiles(strPath);
		foreach (string strFile in sFiles)
		{
			if(strFile.Contains(m_strExtPrefab) && !strFile.Contains(m_strExtMeta) && strFile.Contains(strName))
			{
				m_listPrefabs.Add(System.IO.Path.GetFileNameWithoutExtension(strFile));
			}
		}
		
		string[] subDirs = System.IO.Directory.GetDirectories(strPath);
		foreach (string path in subDirs)
		{
			_ListPrefabsInFolderContainsName(path, strName);
		}
	}
	
	public static void ListFiles(string strPath, string strContainedName, string strExtension, ref List<string> listResults)
	{	
		listResults.Clear();
		
		string[] sFiles = System.IO.Directory.GetFiles(strPath);
		foreach (string strFile in sFiles)
		{
			if(strFile.Contains(strExtension) && strFile.Contains(strContainedName) && !strFile.Contains(m_strExtMeta))
			{
				listResults.Add(System.IO.Path.GetFileNameWithoutExtension(strFile));
			}
		}
	}
}
