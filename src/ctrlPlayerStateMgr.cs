/*
 * Singleton that holds which robots the player has scanned and which are still flagged new.
 * _InitStart loads this state from PlayerState.json under utilURLs.FolderSaves, and each call that
 * changes it rewrites the file.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class ctrlPlayerStateMgr : ptnSingletonMono<ctrlPlayerStateMgr>
{
    protected jsonPlayerState m_jsonPlayerSave = null;
    protected string m_pathPlayerStateFile=String.Empty;

    protected override void _InitStart()
    {
        m_jsonPlayerSave = ScriptableObject.CreateInstance<jsonPlayerState>();

        m_pathPlayerStateFile = utilURLs.FolderSaves + "/PlayerState.json";

        jsonReader.Read(m_pathPlayerStateFile,ref m_jsonPlayerSave);    
    }

    /// <summary>
    /// A first-time id goes into both lists. An id already registered changes nothing, even after
    /// it was cleared from the new list, yet the file is saved either way. Example: registering r1
    /// gives registered [r1] and new [r1]; UnNewRobot(r1) empties the new list; registering r1
    /// again keeps it empty.
    /// </summary>
    public void RegisterNewRobot(string strRobotId)
    {
        if (!m_jsonPlayerSave.ListRobotRegistered.Contains (strRobotId)) {
            if(!m_jsonPlayerSave.ListNewRobot.Contains(strRobotId))
                m_jsonPlayerSave.ListNewRobot.Add (strRobotId);
            m_jsonPlayerSave.ListRobotRegistered.Add (strRobotId);
        }
        _SavePlayerState ();
    }

    public void UnNewRobot(string strRobotId)
    {
        if (m_jsonPlayerSave.ListNewRobot.Contains (strRobotId))
            m_jsonPlayerSave.ListNewRobot.Remove (strRobotId);
        _SavePlayerState ();
    }

    public bool IsAnyNewRobot()
    {
        return !( m_jsonPlayerSave.ListNewRobot.Count == 0);
    }

    public bool IsRobotRegistered(string strRobotId)
    {
        return m_jsonPlayerSave.ListRobotRegistered.Contains (strRobotId);
    }

    public bool IsRobotNew(string strRobotId)
    {
        return m_jsonPlayerSave.ListNewRobot.Contains (strRobotId);
    }

    protected void _SavePlayerState()
    {
        // Any error while creating the folder or writing the file is swallowed, so the in-memory
        // state can run ahead of the file.
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_pathPlayerStateFile));
            jsonWriter.Write(m_pathPlayerStateFile,m_jsonPlayerSave);
        }
        catch { }
    }

    public bool HasNewRobot
    {
        get{ return !( m_jsonPlayerSave.ListNewRobot.Count == 0); }
    }
}
