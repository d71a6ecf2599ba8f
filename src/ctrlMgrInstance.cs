/*
 * Adds the manager components named in ListManagerNames to its own GameObject in Start, and can
 * keep that object across scene loads.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ctrlMgrInstance : MonoBehaviour 
{
    public bool DontDestroyOnLoad_=false;
    public List<string> ListManagerNames = new List<string> ();
    void Awake ()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
        }
    }

    public void Start ()
    {
        if (DontDestroyOnLoad_)
            DontDestroyOnLoad (gameObject);

        for (int i=0; i<ListManagerNames.Count; i++) {
            // Each name must resolve through Type.GetType, which for a name without an assembly
            // searches the calling assembly and the core library.
            gameObject.AddComponent (Type.GetType (ListManagerNames [i]));
        }
    }
}
