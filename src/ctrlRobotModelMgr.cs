/*
 * Caches instantiated robot models in a first-in, first-out queue keyed by GameObject name.
 * GetRobotModel maps the id and returns a cached instance if one matches. Otherwise it evicts the
 * oldest model when the queue is over utilConstNumber.MaxRobotModelInRam, loads a prefab from
 * ctrlDLCModelMgr, instantiates it and enqueues it. Each eviction also tells ctrlAssetBundleMgr to
 * unload one model bundle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ctrlRobotModelMgr : ptnSingletonMono<ctrlRobotModelMgr> 
{
    protected Queue<GameObject> m_quRobotModel = new Queue<GameObject>();
    protected override void _InitStart ()
    {
    }

    public GameObject GetRobotModel(string strRobotID)
    {
        string strRobotIdMapped = "";
        // Ids starting with p or s get a language suffix: p01 becomes p01_tw under Traditional
        // Chinese and p01_cn otherwise.
        if (strRobotID [0] == 'p' || strRobotID [0] == 's') { //Skill or power model
            Debug.Log("[ctrlRobotModelMgr] SKILL or POWER");
            if (utilNames.GetSystemLanguage == SystemLanguage.ChineseTraditional) {
                strRobotIdMapped = strRobotID + "_tw";
            } else {
                strRobotIdMapped = strRobotID + "_cn";
            }
        } else {
            strRobotIdMapped = strRobotID;
        }

        GameObject[] agoRobot = m_quRobotModel.ToArray();
        for (int i=0; i < agoRobot.Length; i++)
        {
            if (agoRobot[i].transform.name == strRobotIdMapped)
            {
                return agoRobot[i];
            }
        }

        // Eviction runs only when the count is above the limit, so the queue holds at most
        // MaxRobotModelInRam + 1 models.
        if (m_quRobotModel.Count > utilConstNumber.MaxRobotModelInRam)
        {
            GameObject gobjOldest=m_quRobotModel.Dequeue ();
            ptnSingletonMono<ctrlAssetBundleMgr>.Instance.UnloadOneModelAssetBundle ();
            DestroyImmediate (gobjOldest);
        }
	
        // The key joins the bundle and asset names, e.g. r5_model.unity3d:r5 for id r5.
        GameObject gobjLoadedRobotPrefab=ptnSingleton<ctrlDLCModelMgr>.Instance.GetModelPrefab (strRobotIdMapped + "_model.unity3d:" + strRobotIdMapped);

        if (gobjLoadedRobotPrefab != null) {
            GameObject gobjLoadedRobotInstnace = Instantiate (gobjLoadedRobotPrefab) as GameObject; 

            Renderer[] arendAllRobo = gobjLoadedRobotInstnace.GetComponentsInChildren<Renderer>();
            foreach(Renderer renderer in arendAllRobo)
            {
                renderer.receiveShadows = false;
            }

            // Later cache lookups compare against this name, so the instance is renamed to the
            // mapped id.
            gobjLoadedRobotInstnace.transform.name = strRobotIdMapped;
            m_quRobotModel.Enqueue (gobjLoadedRobotInstnace);
            return gobjLoadedRobotInstnace;
        }

        Debug.LogWarning ("[ctrlRobotModelMgr] Model Missing: " + strRobotIdMapped);
        return null;
    }

    public void UnloadAllModelAssetbundles ()
    {
        // The snapshot's length fixes the loop count while Dequeue empties the queue, with one
        // bundle unload per model.
        GameObject[] agoRobot = m_quRobotModel.ToArray();
        for (int i=0; i < agoRobot.Length; i++)
        {
            GameObject gobjOldest=m_quRobotModel.Dequeue ();
            ptnSingletonMono<ctrlAssetBundleMgr>.Instance.UnloadOneModelAssetBundle ();
            DestroyImmediate (gobjOldest);
        }
    }
}
