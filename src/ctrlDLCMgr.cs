/*
 * Keeps downloaded content in step with a server version list of file paths and MD5 hashes.
 * SyncVersionFile fetches that list. GetFileState compares it with the copy saved under
 * persistentDataPath and with hashes of the local files, fills m_listNeedUpdate, saves the new
 * list and sets the URL, review and asset-version settings in utilURLs. If the download fails,
 * CheckOldVersionFile runs the same comparison and settings from the saved list. Callers then run
 * SyncResourceFile for each index from 0 to ResNumNeedUpdate minus one, checking ErrorMsg after
 * each.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;


public class ctrlDLCMgr : ptnSingletonMono<ctrlDLCMgr>
{
    protected string m_pathVersionFile = string.Empty;
    /// <summary>
    /// Relative paths still to be downloaded; SyncResourceFile reads them by index.
    /// </summary>
    protected List<string> m_listNeedUpdate = new List<string>();
    /// <summary>
    /// Version list loaded from disk at start and replaced by the downloaded one in GetFileState;
    /// its FindByPath lookups decide which paths count as new.
    /// </summary>
    protected jsonFileVersion m_VersionFileList;
    protected int m_iResourceNumNeedUpdate;
    protected string m_strFile = string.Empty;
    protected string m_strErrorMsg = string.Empty;

    public List<jsonPathMD5> VersionFilesList
    {
        get { return m_VersionFileList.ListPathMD5; }
    }

    public int ResNumNeedUpdate
    {
        get { return m_iResourceNumNeedUpdate; }
    }

    protected string m_strDecompressPath;
    protected bool m_bIsDone;
    public bool IsDone
    {
        get { return m_bIsDone; }
    }

    public string ErrorMsg
    {
        get { return m_strErrorMsg; }
    }

    public List<string> robotNameList;

    /// <summary>
    /// When the app version equals NoLockVersion, only Model and Atlas files whose name prefix is
    /// in this list are downloaded.
    /// </summary>
    private string[] robotNameArray = {
                                        "me1301a",
                                        "me0111a",
                                        "me1302a",
                                        "me0114a",
                                        "me0305a",
                                        "icon_000"                                     
                                      };


    public void Awake()
    {
        // Keeps this object and its state when scenes change.
        DontDestroyOnLoad(gameObject);
    }

    protected override void _InitStart()
    {
        m_VersionFileList = ScriptableObject.CreateInstance<jsonFileVersion>();
        m_pathVersionFile = Application.persistentDataPath + "/" + utilURLs.FileDLCVersionFile;
        // Reads the version list saved by an earlier GetFileState, if there is one.
        jsonReader.Read<jsonFileVersion>(m_pathVersionFile, ref m_VersionFileList);
        m_listNeedUpdate.Clear();
    }

    public IEnumerator SyncVersionFile()
    {
        m_strErrorMsg = string.Empty;
        m_listNeedUpdate.Clear();
      
        Debug.Log("[ctrlDLCMgr] Device Language: " + utilNames.GetSystemLanguage);
        Debug.Log("[ctrlDLCMgr] Ready to Download VersionFile");
       
        WWW www = new WWW(utilURLs.UrlDLCFtp + utilURLs.FileDLCVersionFile);
        yield return www;

        // A zero-size body counts as a failure, just like a network error.
        if (www.size != 0 && www.error == null)
        {
            GetFileState(www);
        }
        else
        {
            // ErrorMsg ends up non-empty in both fallback outcomes; only its text tells a valid
            // saved list from a failure.
            bool indexCorrect = CheckOldVersionFile();

            if (indexCorrect)
            {
                m_strErrorMsg = "Old Version File Correct";
                Debug.Log("[ctrlDLCMgr] Old Version File Correct");
            }
            else
            {
                m_strErrorMsg = "Download VersionFile Fail: " + www.error;
                Debug.LogWarning("[ctrlDLCMgr] Error: " + m_strErrorMsg);
            }
        }
    }

    private void GetFileState(WWW www)
    {
        jsonFileVersion NewVersionFile = ScriptableObject.CreateInstance<jsonFileVersion>();
        jsonReader.Read<jsonFileVersion>(www.bytes, ref NewVersionFile);

        // robotNameList is rebuilt on each sync: it is filled only in NoLockVersion mode and is
        // empty otherwise.
        if (Application.version == NewVersionFile.NoLockVersion)
        {
            robotNameList = new List<string>(robotNameArray);
        }
        else{
            robotNameList = new List<string>();
        }

        foreach (jsonPathMD5 compareFile in NewVersionFile.ListPathMD5 )
        {
            jsonPathMD5 oldFile = m_VersionFileList.FindByPath(compareFile.Path);
            string LocalMd5 = utilMD5.GetFileMd5Hash(Application.persistentDataPath + "/" + compareFile.Path);

            // A path is queued when the previous list lacks it or when the local file hash differs
            // from the new listed hash. Because the local hash is checked too, a file that was
            // listed last time but never downloaded is still queued on the next sync.
            if (oldFile == null || (oldFile != null && LocalMd5 != compareFile.MD5))
            {
                Debug.Log("Path is :" + Application.persistentDataPath + "/" + compareFile.Path);
                Debug.Log("GetFile MD5 is :" + LocalMd5);
                Debug.Log("VersionFile.MD5 is : " + compareFile.MD5);
                Debug.Log("Need Update:" + compareFile.Path);

                if (Application.version == NewVersionFile.NoLockVersion)
                {
                    // Example: "p/Model/abc_body" splits into segment "Model" and file "abc_body",
                    // giving prefix "abc" from before the first underscore; "p/Atlas/abc.csv"
                    // gives "abc" from before the first dot. Only prefixes found in robotNameList
                    // are queued.
                    string[] split = compareFile.Path.Split('/');
                    if (split.Length >= 2){
                        if (split[1] == "Atlas" || split[1] == "Model")
                        {
                            string prefix = string.Empty;
                            if (split[1] == "Model")
                            {
                                string[] ModelSplit = split[2].Split('_');
                                prefix = ModelSplit[0];
                            }
                            else
                            {
                                string[] AtlasSplit = split[2].Split('.');
                                prefix = AtlasSplit[0];
                            }

                            if (robotNameList.Contains(prefix))
                            {
                                m_listNeedUpdate.Add(compareFile.Path);
                            }
                        }
                        else if (split[1] == "RobotVersion")
                        {
                            string[] VersionFileSplit = split[2].Split('.');
                            // In this mode, only RobotVersion files named "000" before the first
                            // dot are queued.
                            if (VersionFileSplit[0] == "000")
                            {
                                m_listNeedUpdate.Add(compareFile.Path);
                            }
                        }
                        else
                        {
                            m_listNeedUpdate.Add(compareFile.Path);
                        }
                    }
                    else
                    {
                        m_listNeedUpdate.Add(compareFile.Path);
                    }

                }
                else
                {
                    m_listNeedUpdate.Add(compareFile.Path);
                }
                
            }

        }

        // The new list is saved before any resource is downloaded. Exceptions from creating the
        // folder or writing the file are discarded, and the in-memory list stays in use.
        m_VersionFileList = NewVersionFile;
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_pathVersionFile));
            jsonWriter.Write(m_pathVersionFile, m_VersionFileList);           
        }
        catch
        {
        }

        // isHaveNewVersion is only ever set to true here and never cleared.
        if (NewVersionFile.NewestVersion != string.Empty && Application.version != NewVersionFile.NewestVersion)
        {
            utilURLs.isHaveNewVersion = true;
        }

        // Set only here, from the list built above.
        m_iResourceNumNeedUpdate = m_listNeedUpdate.Count;
        Debug.Log("[ctrlDLCMgr] App Version:" + Application.version);
        Debug.Log("[ctrlDLCMgr] NoLockVersion:" + NewVersionFile.NoLockVersion);
        if (Application.version == NewVersionFile.NoLockVersion)
        {
            utilURLs.UrlOfNews = NewVersionFile.NoLockUrlOfNews;
            utilURLs.isReviewState = true;
        }
        else
        {
            utilURLs.UrlOfNews = NewVersionFile.UrlOfNews;
            utilURLs.isReviewState = false;
        }
        utilURLs.UrlNewVersion = NewVersionFile.UrlOfNewVersion;

        // Compared case-sensitively with "TRUE"; any other value leaves isShowNewsIcon unchanged.
        if (NewVersionFile.ShowNewsIcon == "TRUE")
        {
            utilURLs.isShowNewsIcon = true;
        }

        // A null or empty AssetVersion falls back to "00".
        if (NewVersionFile.AssetVersion != null && NewVersionFile.AssetVersion != string.Empty)
        {
            utilURLs.AssetVersion = NewVersionFile.AssetVersion; 
        }
        else
        {
            utilURLs.AssetVersion = "00";
        }
    }

    /// <summary>
    /// Returns true only when the saved list reads without an exception and no path needs an
    /// update. Paths it queues stay in m_listNeedUpdate after a false return.
    /// </summary>
    private bool CheckOldVersionFile()
    {
        try{
            jsonFileVersion OldVersion = ScriptableObject.CreateInstance<jsonFileVersion>();
            using (FileStream NoUpdateVersion = new FileStream(m_pathVersionFile,
                            FileMode.Open, FileAccess.Read))
            {
                byte[] bytes = new byte[NoUpdateVersion.Length];
                int numBytesToRead = (int)NoUpdateVersion.Length;
                int numBytesRead = 0;

                // FileStream.Read may return fewer bytes than asked for, so reading repeats until
                // the buffer is filled or the stream ends.
                while (numBytesToRead > 0)
                {
                    int n = NoUpdateVersion.Read(bytes, numBytesRead, numBytesToRead);

                    // Break when the end of the file is reached.
                    if (n == 0)
                        break;
                    numBytesRead += n;
                    numBytesToRead -= n;
                }

                jsonReader.Read<jsonFileVersion>(bytes, ref OldVersion);
            }

            if (Application.version == OldVersion.NoLockVersion)
            {
                robotNameList = new List<string>(robotNameArray);
            }
            else
            {
                robotNameList = new List<string>();
            }

            foreach (jsonPathMD5 compareFile in OldVersion.ListPathMD5)
            {
                // Unless GetFileState has replaced it, m_VersionFileList holds what _InitStart
                // read from this same file, so paths found there are judged by the local file
                // hash.
                jsonPathMD5 oldFile = m_VersionFileList.FindByPath(compareFile.Path);
                string LocalMd5 = utilMD5.GetFileMd5Hash(Application.persistentDataPath + "/" + compareFile.Path);

                if (oldFile == null || (oldFile != null && LocalMd5 != compareFile.MD5))
                {
                    Debug.Log("Path is :" + Application.persistentDataPath + "/" + compareFile.Path);
                    Debug.Log("GetFile MD5 is :" + LocalMd5);
                    Debug.Log("VersionFile.MD5 is : " + compareFile.MD5);
                    Debug.Log("Need Update:" + compareFile.Path);

                    if (Application.version == OldVersion.NoLockVersion)
                    {
                        string[] split = compareFile.Path.Split('/');
                        if (split.Length >= 2)
                        {
                            if (split[1] == "Atlas" || split[1] == "Model")
                            {
                                string prefix = string.Empty;
                                if (split[1] == "Model")
                                {
                                    string[] ModelSplit = split[2].Split('_');
                                    prefix = ModelSplit[0];
                                }
                                else
                                {
                                    string[] AtlasSplit = split[2].Split('.');
                                    prefix = AtlasSplit[0];
                                }

                                if (robotNameList.Contains(prefix))
                                {
                                    m_listNeedUpdate.Add(compareFile.Path);
                                }
                            }
                            else if (split[1] == "RobotVersion")
                            {
                                string[] VersionFileSplit = split[2].Split('.');
                                if (VersionFileSplit[0] == "000")
                                {
                                    m_listNeedUpdate.Add(compareFile.Path);
                                }
                            }
                            else
                            {
                                m_listNeedUpdate.Add(compareFile.Path);
                            }
                        }
                        else
                        {
                            m_listNeedUpdate.Add(compareFile.Path);
                        }
                        
                    }
                    else
                    {
                        m_listNeedUpdate.Add(compareFile.Path);
                    }
                }

            }
            
            // These settings match GetFileState, except that isHaveNewVersion and ResNumNeedUpdate
            // are left untouched.
            if (Application.version == OldVersion.NoLockVersion)
            {
                utilURLs.UrlOfNews = OldVersion.NoLockUrlOfNews;
                utilURLs.isReviewState = true;
            }
            else
            {
                utilURLs.UrlOfNews = OldVersion.UrlOfNews;
                utilURLs.isReviewState = false;
            }
            utilURLs.UrlNewVersion = OldVersion.UrlOfNewVersion;

            if (OldVersion.ShowNewsIcon == "TRUE")
            {
                utilURLs.isShowNewsIcon = true;
            }

            if (OldVersion.AssetVersion != null && OldVersion.AssetVersion != string.Empty)
            {
                utilURLs.AssetVersion = OldVersion.AssetVersion;
            }
            else
            {
                utilURLs.AssetVersion = "00";
            }

            if (m_listNeedUpdate.Count == 0)
            {
                return true;
            }


            return false;
        }
        catch(Exception ex){
            Debug.LogWarning("Read Old File Exception: " + ex);
            return false;
        }

    }

    public IEnumerator SyncResourceFile(int iResource)
    {
        m_strErrorMsg = string.Empty;

        // iResource must be within 0 to ResNumNeedUpdate minus one, or the list index throws.
        string strNeedUpdate = m_listNeedUpdate[iResource];
        WWW wwwNeedUpdate = new WWW(utilURLs.UrlDLCFtp + strNeedUpdate);
        yield return wwwNeedUpdate;

        if (wwwNeedUpdate.error == null)
        {
            string strFullPath = utilURLs.FolderDLC + "/" + strNeedUpdate;
            // A listed path such as "../x" resolves outside FolderDLC and is refused with an error
            // message instead of being written.
            if (!IsInsideFolder(utilURLs.FolderDLC, strFullPath))
            {
                m_strErrorMsg = utilURLs.UrlDLCFtp + strNeedUpdate + " Error: Invalid path";
                Debug.LogWarning("[ctrlDLCMgr] Invalid path: " + strNeedUpdate);
                yield break;
            }
            Debug.Log("Updated : " + strFullPath);

            // Missing parent folders are created before the write, and an existing file is
            // overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(strFullPath));
            File.WriteAllBytes(strFullPath, wwwNeedUpdate.bytes);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        else
        {
            m_strErrorMsg = utilURLs.UrlDLCFtp + strNeedUpdate + " Error: " + wwwNeedUpdate.error;
            Debug.Log(utilURLs.UrlDLCFtp + strNeedUpdate + " Error: " + wwwNeedUpdate.error);
        }
    }

    /// <summary>
    /// Both paths are made absolute and the folder gets a trailing slash so that a sibling folder
    /// shares no prefix: with folder "/d/DLC", "/d/DLC2/a" does not start with "/d/DLC/", so the
    /// result is false. The comparison is ordinal and case-sensitive.
    /// </summary>
    private static bool IsInsideFolder(string strFolder, string strFullPath)
    {
        string strBase = Path.GetFullPath(strFolder + "/");
        string strTarget = Path.GetFullPath(strFullPath);
        return strTarget.StartsWith(strBase, StringComparison.Ordinal);
    }
}
