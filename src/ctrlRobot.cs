/*
 * Lets the user spin a robot model about its vertical axis by dragging, and play a random
 * animation by tapping it. Update reads mouse button 0 or the first touch, depending on UICamera's
 * scheme. A press that hits any collider starts rotation and dragging then turns the model. A
 * release with little total drag, while the animator is in the SHAct14 state, fires one of three
 * triggers. Start hooks the object to its parent's trackable so that detection registers the
 * robot.
 */
using UnityEngine;
using Vuforia;

public class ctrlRobot : MonoBehaviour, ITrackableEventHandler
{
    public string RobotId=string.Empty;

    protected Vector3 m_v3PreInputPos = Vector3.zero;
    protected Vector3 m_v3RoborRotNow = utilConstNumber.OrigRobotRot;
    protected bool  m_bRotated=false;
    protected bool  m_bHasInput=false;
    protected float m_fDragAmount = 0f;
    protected float m_fRotateRate=utilConstNumber.RobotRotateRate;

    private Animator m_Animator = null;

    public Animator AnimatorRobot
    {
        get
        {
            if(m_Animator == null)
            {
                m_Animator = this.GetComponentInChildren<Animator> ();
            }
            return m_Animator;
        }
    }

    void Start()
    {
        if (transform.parent != null) {
            TrackableBehaviour markerTemp = transform.parent.gameObject.GetComponent<TrackableBehaviour> ();
            if (markerTemp != null) 
            {
                markerTemp.RegisterTrackableEventHandler (this);
            }
        }
    }

    /// <summary>
    /// Only the stored angle resets; the next drag rewrites the transform starting from
    /// OrigRobotRot.
    /// </summary>
    public void OnDisable()
    {
        m_v3RoborRotNow= utilConstNumber.OrigRobotRot;
    }

    public void Update ()
    {
        // Keeping the previous frame's input lets the code detect the press and release edges.
        bool bPreHasInput = m_bHasInput;
        m_bHasInput = false;

        Vector3 v3MousePos= m_v3PreInputPos;

        switch (UICamera.currentScheme)
        {
        case UICamera.ControlScheme.Mouse:
            if (Input.GetMouseButton (0)) {
                m_bHasInput = true;
                v3MousePos = Input.mousePosition;
            }
            break;
        case UICamera.ControlScheme.Touch:
            if (Input.touchCount > 0) {
                Touch touch=Input.GetTouch(0);
                m_bHasInput = true;
                v3MousePos =touch.position;
            }break;
        }

        if (m_bHasInput && !bPreHasInput)
        {
            // A new press gets a budget of drag pixels that movement spends; a release with budget
            // left counts as a tap. Example: with a threshold of 10, drags of 3 and 4 leave 3, so
            // the tap fires.
            m_fDragAmount= UICamera.currentScheme==UICamera.ControlScheme.Mouse ? utilConstNumber.DragThresholdMouse:utilConstNumber.DragThresholdTouch;
        }

        if (m_bRotated) 
        {
            if (m_bHasInput) 
            {
                // Horizontal and vertical moves are summed, so a drag toward the upper right turns
                // faster while an up-left drag cancels out.
                float fDragDistance = (v3MousePos.x - m_v3PreInputPos.x) + (v3MousePos.y - m_v3PreInputPos.y);
                m_fDragAmount-=Mathf.Abs(fDragDistance);
                m_v3RoborRotNow.y += fDragDistance*m_fRotateRate;
                transform.localEulerAngles = m_v3RoborRotNow;
                m_v3PreInputPos = v3MousePos;
            }
            else
                m_bRotated = false;
        } 
        else
        if (m_bHasInput) 
        {
            Ray ray = Camera.main.ScreenPointToRay (v3MousePos);
            // The ray is tested against all colliders, not only this robot's, so a hit on anything
            // starts rotation.
            RaycastHit[] raycastHits = Physics.RaycastAll (ray); 

            if (raycastHits.Length > 0)
            {
                m_bRotated = true;
                m_v3PreInputPos= v3MousePos;
            }
        }

        if(!m_bHasInput)
        {
            int shNow = AnimatorRobot.GetCurrentAnimatorStateInfo (0).fullPathHash;
            if (bPreHasInput && m_fDragAmount>=0 && shNow==utilConstNumber.SHAct14)
            {
                // Random.Range on ints excludes the upper bound, giving tgrAnim0, tgrAnim1 or
                // tgrAnim2.
                AnimatorRobot.SetTrigger ("tgrAnim"+Random.Range(0,3).ToString());
            }
            m_fDragAmount = 0f;
        }
    }

    public void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        if (  newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {//tracker success
            ptnSingletonMono<ctrlPlayerStateMgr>.Instance.RegisterNewRobot (RobotId);
        }
    }
}
