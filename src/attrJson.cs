/*
 * Plain data holders whose fields carry attrJsonSerializerAttribute(true), so the project's JSON
 * reader and writer can map them to files. jsonFileVersion keeps a list of path-and-MD5 pairs plus
 * version and link strings. jsonPlayerState keeps the robot id lists that ctrlPlayerStateMgr loads
 * and saves. jsonRobotVersion and jsonRobot are filled by ctrlRobotVersionMgr from CSV rows. The
 * ScriptableObject types are created with ScriptableObject.CreateInstance rather than new.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class jsonFileVersion : ScriptableObject
{
    [attrJsonSerializerAttribute(true)]
    public List<jsonPathMD5 > ListPathMD5 = new List<jsonPathMD5>();

    [attrJsonSerializerAttribute(true)]
    public string NoLockVersion=string.Empty;
    [attrJsonSerializerAttribute(true)]
    public string ShowNewsIcon=string.Empty;
    [attrJsonSerializerAttribute(true)]
    public string NewestVersion=string.Empty;
    [attrJsonSerializerAttribute(true)]
    public string AssetVersion="00";

    [attrJsonSerializerAttribute(true)]
    public string NoLockUrlOfNews="http://robotapp.example/ar/?ln=2";
    [attrJsonSerializerAttribute(true)]
    public string UrlOfNews="http://robotapp.example/teach/";
    [attrJsonSerializerAttribute(true)]
    public string UrlOfNewVersion="http://robotapp.example/applink/?ln=2";

    /// <summary>
    /// Scans the list in order with an exact, case-sensitive string comparison and returns the
    /// first entry whose Path matches, or null when none matches or the list is empty.
    /// </summary>
    public jsonPathMD5  FindByPath(string strPath)
    {
        foreach (jsonPathMD5 aFile in ListPathMD5) {
            if(aFile.Path==strPath)
            {
                return aFile;
            }
        }
        return null;
    }
}

public class jsonPathMD5:ScriptableObject
{
    [attrJsonSerializerAttribute(true)]
    public string Path;

    [attrJsonSerializerAttribute(true)]
    public string MD5;
}

public class jsonPlayerState : ScriptableObject
{
    [attrJsonSerializerAttribute(true)]
    public List<string> ListRobotRegistered = new List<string> ();
    [attrJsonSerializerAttribute(true)]
    public List<string> ListNewRobot = new List<string> ();
}

public class jsonRobotVersion
{
    [attrJsonSerializerAttribute(true)]
    public string Version = "Version000";
    [attrJsonSerializerAttribute(true)]
    public List<jsonRobot> ListRobots = new List<jsonRobot>();
}

public class jsonRobot
{
    [attrJsonSerializerAttribute(true)]
    public string RobotId=string.Empty;
    [attrJsonSerializerAttribute(true)]
    public string FrameMarkerId="000";
}
