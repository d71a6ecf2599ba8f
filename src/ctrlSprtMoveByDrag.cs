/*
 * Shows one robot model in a UI viewer and lets touch gestures move and scale it. Update picks a
 * handler by touch count: none resets tracking, one finger pans the transform by the pixel change,
 * and two fingers pinch-scale it within utilConstNumber.ModelScale. Three or more touches do
 * nothing. ChangeRobot swaps in a child model taken from ctrlRobotModelMgr, and the turn buttons
 * rotate that child. The static Instance lets marker scripts reach the viewer.
 */
using UnityEngine;

public class ctrlSprtMoveByDrag : MonoBehaviour
{
    protected Vector3 m_v3PreMousePos=Vector3.zero;
    protected Vector2 m_v2PreTouchPos=Vector2.zero;
    /// <summary>
    /// Records the gesture in progress (0, 1 or 2 fingers). A one-finger pan is ignored while it is
    /// 2, so lifting one finger of a pinch does not make the model jump.
    /// </summary>
    protected int m_iPreviousTouchCount=0;
    protected string m_strRobotId=string.Empty;
    /// <summary>
    /// Yaw in degrees shared by both turn buttons; it keeps accumulating even when no model is
    /// loaded.
    /// </summary>
    protected float m_fModelCurAngle=0;

    protected GameObject m_gobjRobotModel=null;

    protected static ctrlSprtMoveByDrag m_Instance=null;

    public static ctrlSprtMoveByDrag Instance
    {
        get{return m_Instance;}
    }

    // Use this for initialization
    public void Start ()
    {
        // Set in Start, so Instance returns the most recently started viewer.
        m_Instance = this;
    }

    // Update is called once per frame
    public void Update ()
    {
        switch (Input.touchCount)
        {
        case 0:
            _UpdateNoTouch ();
            break;
        case 1:
            _UpdateOneTouch ();
            break;
        case 2:
            _UpdateTwoTouch ();
            break;
        }
    }

    public void Reset()
    {
        // Restores the viewer's position and scale, then hides and detaches the current model
        // without destroying it, since ctrlRobotModelMgr keeps that instance cached.
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        m_fModelCurAngle = 0;

        if (m_gobjRobotModel != null) {
        
            m_gobjRobotModel.transform.localRotation = Quaternion.identity;
            m_gobjRobotModel.transform.parent = null;
            m_gobjRobotModel.SetActive (false);
            m_gobjRobotModel = null;
        }

        m_strRobotId = string.Empty;
    }

    public void OnClickTurnLeft()
    {
        m_fModelCurAngle -= utilConstNumber.RobotRotateRateButton;
        if (m_gobjRobotModel != null) {    
            m_gobjRobotModel.transform.localRotation = Quaternion.Euler (0f, m_fModelCurAngle, 0f);
        }
    }

    public void OnClickTurnRight()
    {
        m_fModelCurAngle += utilConstNumber.RobotRotateRateButton;
        if (m_gobjRobotModel != null) {    
            m_gobjRobotModel.transform.localRotation = Quaternion.Euler (0f, m_fModelCurAngle, 0f);
        }
    }

    public void ChangeRobot(string strRobotId)
    {
        // Passing the current id does nothing. A failed load leaves m_strRobotId empty, so the
        // next call with that id tries again.
        if (m_strRobotId != strRobotId) {
			
            Reset ();
            m_gobjRobotModel = ptnSingletonMono<ctrlRobotModelMgr>.Instance.GetRobotModel (strRobotId);
        
            if (m_gobjRobotModel == null) { Debug.LogWarning ("RobotModel Null"); return; }

            m_gobjRobotModel.transform.parent = transform;
            extTransform.Reset (m_gobjRobotModel.transform);

            // Runs after extTransform.Reset and moves the model half a unit down along its own
            // axes.
            m_gobjRobotModel.transform.Translate (new Vector3 (0f, -0.5f, 0f));     
            m_gobjRobotModel.transform.localScale = new Vector3 (utilConstNumber.ModelScaleInUI, utilConstNumber.ModelScaleInUI, utilConstNumber.ModelScaleInUI);
            utilLayer.ChangeLayersRecursively (m_gobjRobotModel.transform, "Model");
            m_gobjRobotModel.SetActive (true);
            m_strRobotId = strRobotId;
        }
    }
    protected void _UpdateNoTouch()
    {
        m_v2PreTouchPos = Vector2.zero;
        // Once all fingers lift, the gesture state returns to 0 and a new pan can begin.
        if (m_iPreviousTouchCount == 1 || m_iPreviousTouchCount==2) {
            m_iPreviousTouchCount=0;
        }
    }

    protected void _UpdateOneTouch()
    {
        if (m_iPreviousTouchCount == 2)
            return;

        // Zero marks that there is no previous touch, so the first frame of a pan moves nothing.
        if (m_v2PreTouchPos == Vector2.zero) {
            m_v2PreTouchPos = Input.GetTouch (0).position;
        }

        Vector2 v2MoveDistance = Input.GetTouch (0).position - m_v2PreTouchPos;
        this.transform.localPosition += new Vector3 (v2MoveDistance.x, v2MoveDistance.y);
        m_v2PreTouchPos = Input.GetTouch (0).position;

        if (m_iPreviousTouchCount ==0 || m_iPreviousTouchCount==2) {
            m_iPreviousTouchCount = 1;
        }    
    }

    protected void _UpdateTwoTouch()
    {
        Touch touchZero = Input.GetTouch (0);
        Touch touchOne = Input.GetTouch (1);

        // Find the position in the previous frame of each touch.
        Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
        Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

        // Find the magnitude of the vector (the distance) between the touches in each frame.
        float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
        float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

        // Find the difference in the distances between each frame.
        float deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;

        // Change the scale based on the change in distance between the touches.
        float NewScale = transform.localScale.x + deltaMagnitudeDiff * utilConstNumber.TouchScaleFactor;
        // ModelScale serves as a range, with x as the minimum and y as the maximum. Example:
        // fingers moving from 100 to 120 pixels apart add 20 times TouchScaleFactor to the current
        // scale before clamping.
        NewScale = NewScale < utilConstNumber.ModelScale.x ? utilConstNumber.ModelScale.x : NewScale;
        NewScale = NewScale > utilConstNumber.ModelScale.y ? utilConstNumber.ModelScale.y : NewScale;
        transform.localScale = new Vector3 (NewScale, NewScale, NewScale);

        if (m_iPreviousTouchCount == 0 || m_iPreviousTouchCount == 1) {
        
            m_iPreviousTouchCount = 2;
        }
    }

    protected void _UpdateMouse()
    {
        // Mouse form of the pan: while button 0 is held it moves the viewer by the cursor's
        // change, and on release it clears the last position.
        if (Input.GetMouseButton (0)) {
            if (m_v3PreMousePos == Vector3.zero) {
                m_v3PreMousePos = Input.mousePosition;
            }

            Vector3 v3MoveDistance = Input.mousePosition - m_v3PreMousePos;
            this.transform.localPosition += v3MoveDistance;
            m_v3PreMousePos = Input.mousePosition;
        } else {
            m_v3PreMousePos = Vector3.zero;
        }
    }

}
