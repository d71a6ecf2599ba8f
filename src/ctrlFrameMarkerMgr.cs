/*
 * Creates Vuforia frame markers at runtime for a robot and attaches handlers that react to
 * tracking. CreateFrameMarker is a coroutine: it needs a MarkerTracker from TrackerManager, parses
 * the marker id as an integer and creates a marker named "robotId_markerId" with size 1. It then
 * registers the given handlers plus a new ctrlMarkerRobot that carries the robot id.
 */
using UnityEngine;
using System.Collections;
using Vuforia;


public class ctrlFrameMarkerMgr : ptnSingletonMono<ctrlFrameMarkerMgr> {

    protected GameObject m_gobjPrefabFrameMarker;
    

    protected override void _InitStart()
    {
        m_gobjPrefabFrameMarker = Resources.Load(@"FrameMarker/FrameMarker") as GameObject;
    }

    public IEnumerator CreateFrameMarker(string strRobotId, string strMarkerId, ITrackableEventHandler [] aryCallbacks = null)
    {
        Vuforia.MarkerTracker mtInst = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.MarkerTracker>();

        if (mtInst != null)
        {
            int iMarkerId = 0;
            // A non-numeric marker id creates nothing and ends quietly.
            bool bParseResult = int.TryParse(strMarkerId, out iMarkerId);
            if (bParseResult)
            {
                MarkerBehaviour mbInst = mtInst.CreateMarker(iMarkerId, strRobotId + "_" + strMarkerId, 1f) as MarkerBehaviour;
                if (mbInst == null)
                    yield break;
                mbInst.gameObject.AddComponent(typeof(DefaultTrackableEventHandler));

                if (mbInst != null && aryCallbacks != null)
                {
                    for (int iCallback = 0; iCallback < aryCallbacks.Length; iCallback++)
                    {
                        mbInst.RegisterTrackableEventHandler(aryCallbacks[iCallback]);
                    }
                }
                
                ctrlMarkerRobot MarkerRobot = mbInst.gameObject.AddComponent<ctrlMarkerRobot>();
                MarkerRobot.RobotId = strRobotId;
                mbInst.RegisterTrackableEventHandler(MarkerRobot);
            }
        }
        else
        {
            utilDebug.Log(utilDebug.EM_LOG_LEVEL.COMMON,"mtInst: null");
        }
        // Yielding 0 makes the coroutine end one frame later.
        yield return 0;
    }
}
