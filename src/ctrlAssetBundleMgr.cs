/*
 * Loads asset bundles from files and caches their GameObject assets under "bundlePath:assetName"
 * keys in m_mapResources, which every load and unload method reads or edits. Synchronous loads
 * keep the bundle open and record it with its path in one of three parallel list pairs chosen by
 * ASSETBUNDLE_TYPE, so atlas and model bundles can later be unloaded along with their cached
 * entries. Asynchronous loads gather every callback for the same key in callBackDic and run one
 * coroutine, then close the bundle while keeping its assets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class ctrlAssetBundleMgr : ptnSingletonMono<ctrlAssetBundleMgr> {

    public enum ASSETBUNDLE_TYPE { ATLAS, MODEL, UI };
    public delegate void OnAssetBundleLoaded(Object ResLoad);

    /// <summary>
    /// Each bundle list and the path list after it stay index-aligned; they are appended together
    /// on load and removed together on unload.
    /// </summary>
    private List<AssetBundle> atlasAssetBundleList;
    private List<string> atlasAseetBundlePath;
    private List<AssetBundle> modelAssetBundleList;
    private List<string> modelAseetBundlePath;
    private List<AssetBundle> uiAssetBundleList;
    private List<string> uiAseetBundlePath;

    private Object[] aryPrefabs;
    private Dictionary<string, OnAssetBundleLoaded> callBackDic = new Dictionary<string, OnAssetBundleLoaded>();

    // ResName = BundlePath:PrefabName.
    protected Dictionary<string, Object> m_mapResources = new Dictionary<string, Object>();

    protected override void _InitStart()
    {
        m_mapResources.Clear();
        atlasAssetBundleList = new List<AssetBundle>();
        atlasAseetBundlePath = new List<string>();
        modelAssetBundleList = new List<AssetBundle>();
        modelAseetBundlePath = new List<string>();
        uiAssetBundleList = new List<AssetBundle>(); 
        uiAseetBundlePath = new List<string>(); 
    }

    public Object LoadFromAssetBundle(ASSETBUNDLE_TYPE type, string strBundlePath, string strAssetName)
    {
        string strResName = strBundlePath + ":" + strAssetName;
        // The bundle file is opened only when the requested key is not cached yet; a cache hit
        // returns without touching disk.
        if (!m_mapResources.ContainsKey(strResName))
        {
            AssetBundle curAssetBundle = AssetBundle.LoadFromFile(strBundlePath);

            if (curAssetBundle == null)
            {
                Debug.LogError("Missing AssetBundle: " + strBundlePath);
                return null;
            }
            Debug.Log("[ctrlAssetBundleMgr] Load " + type.ToString() + " AssetBundle: " + curAssetBundle.mainAsset);

            aryPrefabs = null;
            switch (type)
            {
                case ASSETBUNDLE_TYPE.ATLAS:
                    atlasAssetBundleList.Add(curAssetBundle);
                    atlasAseetBundlePath.Add(strBundlePath);
                    aryPrefabs = atlasAssetBundleList[atlasAssetBundleList.Count - 1].LoadAllAssets();
                    break;
                case ASSETBUNDLE_TYPE.MODEL:
                    modelAssetBundleList.Add(curAssetBundle);
                    modelAseetBundlePath.Add(strBundlePath);
                    aryPrefabs = modelAssetBundleList[modelAssetBundleList.Count - 1].LoadAllAssets();
                    break;
                case ASSETBUNDLE_TYPE.UI:
                    uiAssetBundleList.Add(curAssetBundle);
                    uiAseetBundlePath.Add(strBundlePath);
                    aryPrefabs = uiAssetBundleList[uiAssetBundleList.Count - 1].LoadAllAssets();
                    break;
            }

            // Only objects whose type is GameObject or derives from it are cached, and the first
            // object with a given name wins, so no other asset in the bundle can be returned by
            // name.
            for (int i = 0; i < aryPrefabs.Length; i++)
            {
                Object curObject = aryPrefabs[i];
                if (typeof(GameObject).IsAssignableFrom(aryPrefabs[i].GetType()) &&
                    !m_mapResources.ContainsKey(strBundlePath + ":" + curObject.name))
                {
                    m_mapResources.Add(strBundlePath + ":" + curObject.name, curObject);
                }
            }
        }

        // This also covers a bundle that loaded but holds no GameObject with the requested name.
        if (!m_mapResources.ContainsKey(strResName))
        {
            Debug.LogWarning("No " + strAssetName + " in " + strBundlePath);
            return null;
        }
        return m_mapResources[strResName];
    }

    public void LoadFromAssetBundleAsync(string strBundlePath, string strAssetName, OnAssetBundleLoaded CallBackAfterLoad)
    {
        string strResName = strBundlePath + ":" + strAssetName;
        // A second request for a key that is already loading is added to the pending delegate
        // instead of starting another coroutine; each added callback runs once, in the order
        // added, when that load ends.
        if (!m_mapResources.ContainsKey(strResName))
        {
            if (!callBackDic.ContainsKey(strResName))
            {
                callBackDic.Add(strResName, CallBackAfterLoad);
                StartCoroutine(_LoadFromAssetBundleAsync(strBundlePath ,strAssetName, CallBackAfterLoad));
            }
            else
            {
                callBackDic[strResName] += CallBackAfterLoad; 
            }
           
        }
        else
        {
            CallBackAfterLoad(m_mapResources[strResName]);
        }
    }

    /// <summary>
    /// Callers are reached through the combined delegate stored in callBackDic under the key, and
    /// that entry is removed after invoking so a later request starts a fresh load.
    /// </summary>
    public IEnumerator _LoadFromAssetBundleAsync(string strBundlePath, string strAssetName, OnAssetBundleLoaded CallBackAfterLoad)
    {
        string strResName = strBundlePath + ":" + strAssetName;

        AssetBundleCreateRequest curAssetBundle = AssetBundle.LoadFromFileAsync(strBundlePath);
        yield return curAssetBundle;
            
        // On failure every waiting callback receives null.
        if (curAssetBundle.assetBundle == null)
        {
            Debug.LogWarning("Asset is Null: " + strAssetName);
            callBackDic[strResName](null);
            callBackDic.Remove(strResName);
            yield return null;
        }
        else
        {
            Debug.Log("[ctrlAssetBundleMgr] Load AssetBundle Async Finished: " + curAssetBundle.assetBundle.mainAsset);
            
            Object[] aryPrefabs = curAssetBundle.assetBundle.LoadAllAssets();
            
            for (int iPrefab = 0; iPrefab < aryPrefabs.Length; iPrefab++)
            {               
                Object curObject = aryPrefabs[iPrefab];
                if (typeof(GameObject).IsAssignableFrom(aryPrefabs[iPrefab].GetType()) &&
                    !m_mapResources.ContainsKey(strBundlePath + ":" + curObject.name))
                {
                    m_mapResources.Add(strBundlePath + ":" + curObject.name, curObject);
                }
            }
            // Unload(false) closes the bundle but keeps the loaded assets, so the cached entries
            // stay usable; this bundle is added to no list, so the unload methods below never see
            // it.
            curAssetBundle.assetBundle.Unload(false);
            callBackDic[strResName](m_mapResources.ContainsKey(strResName) ? m_mapResources[strResName] : null);
            callBackDic.Remove(strResName);
        }
    }

    public void UnloadOneCardAtlasAssetBundle(string strBundlePath)
    {
        // Only bundles opened by LoadFromAssetBundle with the ATLAS type are in this list; an
        // unknown path returns silently.
        int iBundle = atlasAseetBundlePath.IndexOf(strBundlePath);
        if (iBundle < 0)
        {
            return;
        }
        // Cached entries for this bundle are removed first, so a later LoadFromAssetBundle reopens
        // the file instead of returning objects destroyed below.
        Object[] aryPrefabs = atlasAssetBundleList[iBundle].LoadAllAssets();
        for (int i = 0; i < aryPrefabs.Length; i++)
        {
            Object curObject = aryPrefabs[i];
            if (typeof(GameObject).IsAssignableFrom(aryPrefabs[i].GetType()) &&
                m_mapResources.ContainsKey(atlasAseetBundlePath[iBundle] + ":" + curObject.name))
            {
                m_mapResources.Remove(atlasAseetBundlePath[iBundle] + ":" + curObject.name);
            }
        }

        Debug.Log("[ctrlAssetBundleMgr] Unload Card Assetbundle: " + atlasAssetBundleList[iBundle].mainAsset);
        // Unload(true) also destroys objects already loaded from the bundle, so references that
        // callers still hold stop being valid.
        atlasAssetBundleList[iBundle].Unload(true);
        atlasAssetBundleList.RemoveAt(iBundle);
        atlasAseetBundlePath.RemoveAt(iBundle);
    }

    /// <summary>
    /// Unloads the oldest model bundle, at index 0; the model list must be non-empty or the index
    /// access throws ArgumentOutOfRangeException.
    /// </summary>
    public void UnloadOneModelAssetBundle()
    {

        Object[] aryPrefabs = modelAssetBundleList[0].LoadAllAssets();
        for (int i = 0; i < aryPrefabs.Length; i++)
        {
            Object curObject = aryPrefabs[i];
            if (typeof(GameObject).IsAssignableFrom(aryPrefabs[i].GetType()) &&
                m_mapResources.ContainsKey(modelAseetBundlePath[0] + ":" + curObject.name))
            {
                m_mapResources.Remove(modelAseetBundlePath[0] + ":" + curObject.name);
            }
        }

        Debug.Log("[ctrlAssetBundleMgr] Unload Model Assetbundle: " + modelAssetBundleList[0].mainAsset);
        modelAssetBundleList[0].Unload(true);
        modelAssetBundleList.RemoveAt(0);
        modelAseetBundlePath.RemoveAt(0);
    }

}
