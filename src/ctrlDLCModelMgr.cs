/*
 * Indexes model prefabs from the CSV files in the platform DLC Model folder at construction and
 * loads them on request from the bundle file named after each CSV. The first column of each row is
 * the model name. m_mapModels maps each CSV name to its rows, and AllModels lists every
 * "csv:model" pair, which is the string GetModelPrefab expects.
 */
using System.Collections.Generic;
using UnityEngine;


public class ctrlDLCModelMgr : ptnSingleton<ctrlDLCModelMgr>{

    public string PathModelFolder = string.Empty;
	protected Dictionary<string, Dictionary<string, string>> m_mapModels = new Dictionary<string, Dictionary<string, string>>();
    protected List<string> m_listAllModels = new List<string>();

    public List<string> AllModels
    {
        get { return m_listAllModels; }
    }

    private void SetPathModelFolder()
    {
        // A value already set in PathModelFolder is kept.
        if (PathModelFolder == string.Empty)
        {
            PathModelFolder = utilURLs.FolderDLCPlatform + "Model/";
        }
    }

    protected override void _InitConstructor()
    {
        SetPathModelFolder();
        List<string> allCSV = new List<string>();
        utilFile.ListFiles(PathModelFolder, string.Empty, ".csv", ref allCSV);
        for (int i = 0; i < allCSV.Count; i++)
        {
            string strCSV = allCSV[i];
            string [,] allItems = utilCsvReader.ReadString(PathModelFolder + strCSV + ".csv");
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            for (int j = 0; j < allItems.GetLength(0); j++)
            {
                string strKey = allItems[j,0];
                tempDic[strKey] = allItems[j, 1];
                m_listAllModels.Add(strCSV + ":" + strKey);
            }
            m_mapModels.Add(strCSV,tempDic);
        }
    }

    public GameObject GetModelPrefab(string strModel)
    {
        if (strModel == string.Empty)
        {
            return null;
        }
		
        SetPathModelFolder();     
        // strModel must contain ':' or strSplits[1] throws.
        string[] strSplits = strModel.Split(':');
        string strBundle = strSplits[0];
        string strModelName = strSplits[1];

        // An unknown bundle or model name returns null without logging, and so does an asset that
        // is not a GameObject.
        if (m_mapModels.ContainsKey(strBundle) && m_mapModels[strBundle].ContainsKey(strModelName))
        {
            return ctrlAssetBundleMgr.Instance.LoadFromAssetBundle(ctrlAssetBundleMgr.ASSETBUNDLE_TYPE.MODEL, PathModelFolder + strBundle, strModelName) as GameObject;
        }
        return null;
    }

    public IEnumerator<string> GetModelInCsv( string strCSVName)
    {
        if (m_mapModels.ContainsKey(strCSVName))
        {
            return m_mapModels[strCSVName].Keys.GetEnumerator();
        }
        return null;
    }
}
