/*
 * Uses the same indexing scheme as the model manager, but for the platform DLC UI folder, and
 * reads nothing at construction: LoadUI must run before GetUIPrefab can find anything. Lookups
 * take "csv:ui" strings as listed in AllUIs and load through ctrlAssetBundleMgr with the UI bundle
 * type.
 */
using System.Collections.Generic;
using UnityEngine;


public class ctrlDLCUIMgr : ptnSingleton<ctrlDLCUIMgr>
{
    protected List<string> m_listAllUIs = new List<string>();
    public string PathUIFolder = string.Empty;
    protected Dictionary<string, Dictionary<string, string>> m_mapUIs = new Dictionary<string, Dictionary<string, string>>();

	public List<string> AllUIs
	{
		get {return m_listAllUIs; } 
	}
    
    private void SetPathUIFolder()
    {
        if (PathUIFolder == string.Empty)
        {
            PathUIFolder = utilURLs.FolderDLCPlatform + "UI/";
        }
    }

    protected override void _InitConstructor()
    {
    }

    /// <summary>
    /// A second LoadUI over the same CSV files makes m_mapUIs.Add throw ArgumentException on the
    /// first repeated name.
    /// </summary>
    public void LoadUI()
	{

        SetPathUIFolder();

        List<string> allCSV = new List<string>();
        utilFile.ListFiles(PathUIFolder, string.Empty, ".csv", ref allCSV);
        for (int i = 0; i < allCSV.Count; i++)
        {
            string strCSV = allCSV[i];
            string [,] allItems = utilCsvReader.ReadString(PathUIFolder + strCSV + ".csv");
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            for (int j = 0; j < allItems.GetLength(0); j++)
            {
                string strKey = allItems[j,0];
                tempDic[strKey] = allItems[j, 1];
                m_listAllUIs.Add(strCSV + ":" + strKey);
            }
            m_mapUIs.Add(strCSV,tempDic);
        }
	}

    public GameObject GetUIPrefab(string strUI)
    {
        SetPathUIFolder();

        if (strUI == string.Empty)
        {
            return null;
        }
        
        // strUI must contain ':' or strSplits[1] throws.
        string[] strSplits = strUI.Split(':');
        string strBundle = strSplits[0];
        string strUIName = strSplits[1];

        if (m_mapUIs.ContainsKey(strBundle) && m_mapUIs[strBundle].ContainsKey(strUIName))
        {
            return ctrlAssetBundleMgr.Instance.LoadFromAssetBundle(ctrlAssetBundleMgr.ASSETBUNDLE_TYPE.UI, PathUIFolder + strBundle, strUIName) as GameObject;
        }

        return null;
    }

    public IEnumerator<string> GetUIInCsv(string strCSVName)
    {
        if (m_mapUIs.ContainsKey(strCSVName))
        {
            return m_mapUIs[strCSVName].Keys.GetEnumerator();
        }
        return null;
    }
}
