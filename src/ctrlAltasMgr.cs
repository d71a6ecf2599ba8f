/*
 * Indexes atlas bundles from the CSV files in the platform DLC Atlas folder and hands out atlases
 * from them through ctrlAssetBundleMgr. RefreshData runs once at construction and maps each CSV
 * file name to its rows. Both getters take a "bundle:atlas" string, check it against that map,
 * then load from the bundle file of the same name in that folder. Icon atlases load asynchronously
 * and arrive through a callback. Card atlases load at once and are capped at three open bundles,
 * unloading the earliest one queued.
 */
using System.Collections.Generic;
using UnityEngine;


public class ctrlAltasMgr : ptnSingleton<ctrlAltasMgr> {

    /// <summary>
    /// Card atlas bundle names in the order they were first requested; GetCardAtlas keeps at most
    /// three and unloads from the front.
    /// </summary>
    protected Queue<string> robotCardQue = new Queue<string>();
    string pathAtlasFolder = string.Empty;
    Dictionary<string, Dictionary<string, string>> mapAtlasDic = new Dictionary<string, Dictionary<string, string>>();
    List<string> allAtlasList = new List<string>();


    protected override void _InitConstructor()
    {
        RefreshData();
    }

    void RefreshData()
    {
        mapAtlasDic.Clear();

        pathAtlasFolder = utilURLs.FolderDLCPlatform + "Atlas/";
        List<string> allCSV = new List<string>();
        utilFile.ListFiles(pathAtlasFolder, string.Empty, ".csv", ref allCSV);
        for (int i = 0; i < allCSV.Count; i++)
        {
            string strCSV = allCSV[i];
            string [,] allItems = utilCsvReader.ReadString(pathAtlasFolder + strCSV + ".csv");
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            for (int j = 0; j < allItems.GetLength(0); j++)
            {
                string strKey = allItems[j,0];
                // A repeated key in one CSV overwrites the earlier value, yet allAtlasList still
                // gains one "file:key" entry per row.
                tempDic[strKey] = allItems[j, 1];
                allAtlasList.Add(strCSV + ":" + strKey);
            }
            mapAtlasDic.Add(strCSV,tempDic);
        }
    }

    /// <summary>
    /// The atlas reaches the caller only through CallBackAfterLoad; the return value is null on
    /// every path.
    /// </summary>
    public UIAtlas GetIconAtlas(string strAtlas, ctrlAssetBundleMgr.OnAssetBundleLoaded CallBackAfterLoad)
    {
		if (strAtlas == string.Empty)
		{
			return null;
		}

        pathAtlasFolder = utilURLs.FolderDLCPlatform + "Atlas/";
        // strAtlas must contain ':'; without it strSplits[1] throws IndexOutOfRangeException.
        string[] strSplits = strAtlas.Split(':');
        string strBundle = strSplits[0];
        string strAtlasName = strSplits[1];

        if (!mapAtlasDic.ContainsKey(strBundle))
        {
            Debug.LogError("Missing Assetbundle: " + strBundle);
            return null;
        }
        if (!mapAtlasDic[strBundle].ContainsKey(strAtlasName))
        {
            Debug.LogError("Missing Atlas: " + strAtlas);
            return null;
        }

        ctrlAssetBundleMgr.Instance.LoadFromAssetBundleAsync(pathAtlasFolder + strBundle, strAtlasName, CallBackAfterLoad);
        return null;
    }

    public Object GetCardAtlas(string strAtlas)
    {
        if (strAtlas == string.Empty)
        {
            return null;
        }

        pathAtlasFolder = utilURLs.FolderDLCPlatform + "Atlas/";
        string[] strSplits = strAtlas.Split(':');
        string strBundle = strSplits[0];
        string strAtlasName = strSplits[1];

        if (!mapAtlasDic.ContainsKey(strBundle))
        {
            Debug.LogError("Missing Assetbundle: " + strBundle);
            return null;
        }
        if (!mapAtlasDic[strBundle].ContainsKey(strAtlasName))
        {
            Debug.LogError("Missing Atlas: " + strAtlas);
            return null;
        }


        // Example: with queue A,B,C, a request for D unloads A and leaves B,C,D. A bundle already
        // queued keeps its place, so eviction follows the first request rather than the latest
        // use.
        if (!robotCardQue.Contains(strBundle))
        {
            if (robotCardQue.Count > 2)
            {
                string strOldest = robotCardQue.Dequeue();
                ctrlAssetBundleMgr.Instance.UnloadOneCardAtlasAssetBundle(pathAtlasFolder + strOldest);
            }
            robotCardQue.Enqueue(strBundle);
        }
        
        return ctrlAssetBundleMgr.Instance.LoadFromAssetBundle(ctrlAssetBundleMgr.ASSETBUNDLE_TYPE.ATLAS, pathAtlasFolder + strBundle, strAtlasName);
    }

    public void UnloadAllCardAtlasAssetbundles()
    {
        // The count is read once because each Dequeue shrinks the queue.
        int iLength = robotCardQue.Count;
        for (int i = 0; i < iLength; i++)
        {
            string strOldest = robotCardQue.Dequeue();
            ctrlAssetBundleMgr.Instance.UnloadOneCardAtlasAssetBundle(pathAtlasFolder + strOldest);
        }
    }

    public IEnumerator<string> GetAtlasInCsv(string strCSVName)
    {
        if (mapAtlasDic.ContainsKey(strCSVName))
        {
            return mapAtlasDic[strCSVName].Keys.GetEnumerator();
        }
        return null;
    }
}
