/*
 * Builds robot version tables from the files in the RobotVersion folder under FolderDLCCommon.
 * ReloadSetting clears the list and walks every file there recursively. Each file becomes a
 * jsonRobotVersion named after it, with one jsonRobot per CSV row, and ListRobotVersions exposes
 * the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ctrlRobotVersionMgr : ptnSingletonMono<ctrlRobotVersionMgr> 
{
    protected List<jsonRobotVersion> m_listRobotVersions = new List<jsonRobotVersion> ();
    public List<jsonRobotVersion> ListRobotVersions
    {
        get {return m_listRobotVersions;}
    }

    protected string m_strFolderRobotVersion= string.Empty;
    private void SetFolderRobotVersion()
    {
        // The folder path is computed once and kept for later reloads.
        if (m_strFolderRobotVersion == string.Empty) {
            m_strFolderRobotVersion = utilURLs.FolderDLCCommon + "RobotVersion/";
        }
    }

    protected override void _InitStart ()
    {
    }

    public void ReloadSetting ()
    {
        this.SetFolderRobotVersion ();
        m_listRobotVersions.Clear ();
        string[] astrFilePath = Directory.GetFiles (m_strFolderRobotVersion, "*.*", SearchOption.AllDirectories);     
        for (int i=0; i < astrFilePath.Length; i++) 
        {
            string strFileName=Path.GetFileName(astrFilePath[i]);

            // The .svn test looks only at the part of the path below the folder, so .svn in the
            // folder's own path does not cause files to be skipped.
            if (strFileName.EndsWith(".meta")||astrFilePath[i].Substring(m_strFolderRobotVersion.Length).Contains(".svn"))
                continue;

            string[] astrFileNameTmp=strFileName.Split (new char[] { '.' });
            // The text before the first dot is the version, so V2.1.csv gives V2.
            string strFileNameExceptExt=astrFileNameTmp[0];
            jsonRobotVersion jsonRobVersion = new jsonRobotVersion ();
            jsonRobVersion.Version = strFileNameExceptExt;
            string[,] astrRobot = utilCsvReader.ReadString (astrFilePath[i]);
            // Only two-column files yield robots, with column 0 as the robot id and column 1 as
            // the marker id. Any other shape logs a warning but still adds the version, with an
            // empty robot list.
            if (astrRobot.GetLength(1) == 2 ) {
                for(int j=0; j<astrRobot.GetLength(0) ;j ++)
                {
                    jsonRobot jsonRob= new jsonRobot ();
                    jsonRob.RobotId=astrRobot[j,0];
                    jsonRob.FrameMarkerId=astrRobot[j,1];
                    jsonRobVersion.ListRobots.Add(jsonRob);
                }
        
            }else{
                Debug.LogWarning("[ctrlRobotVersionMgr ]RobotVersion.csv Error");
            }

            m_listRobotVersions.Add (jsonRobVersion);
        }
    }
}
