/*
 * Reacts to a tracked image marker. When its status becomes detected, tracked or extended-tracked,
 * it records RobotId as seen in the player state, logs it and plays the scan-success sound. If a
 * ctrlSprtMoveByDrag viewer exists, it also swaps that viewer's model to this robot. Other status
 * changes are ignored.
 */
using UnityEngine;
using Vuforia;

public class ctrlMarkerRobot : MonoBehaviour, ITrackableEventHandler
{
    public string RobotId=string.Empty;
    protected GameObject m_gobjRobotModel = null;

    public void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {

        if (  newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {//tracker success
            ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot (RobotId);
            utilDebug.Log(utilDebug.EM_LOG_LEVEL.COMMON,"RegisterNewRobot: "+RobotId);
            ptnSingletonMono<ctrlSoundMgr>.Instance.Play(ptnSingletonMono<ctrlSoundMgr>.Instance.ACScanSuccess);

            if(ctrlSprtMoveByDrag.Instance!=null)
                ctrlSprtMoveByDrag.Instance.ChangeRobot(RobotId);
        }
    }
}
