using UnityEngine;

/// <summary>
/// Camera screen. Scanning a robot card registers the robot and shows its model on the drag view.
/// </summary>
public class ctrlViewAR : ctrlView
{
	protected bool m_bMarkersCreated = false;

	public override void Show()
	{
		IsActive = true;

		int iAni = Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni == utilConstNumber.SHDisapeared || 
			iAni == utilConstNumber.SHHide)
		{
			Animator.SetTrigger("tgrShow");
		}

		// The frame markers are created on the first Show only, one per robot of every version.
		if(!m_bMarkersCreated)
		{
			m_bMarkersCreated = true;
			foreach(jsonRobotVersion robotVersion in ptnSingletonMono<ctrlRobotVersionMgr>.Instance.ListRobotVersions)
			{
				foreach(jsonRobot robot in robotVersion.ListRobots)
				{
					StartCoroutine(ptnSingletonMono<ctrlFrameMarkerMgr>.Instance.CreateFrameMarker(robot.RobotId, robot.FrameMarkerId));
				}
			}
		}
	}

	public override void Hide()
	{
		IsActive = false;

		int iAni = Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni == utilConstNumber.SHNormal || 
			iAni == utilConstNumber.SHShow)
		{
			Animator.SetTrigger("tgrHide");
		}

		// The drag view lets go of its model, which the main menu destroys when it unloads the
		// model bundles.
		if(ctrlSprtMoveByDrag.Instance != null)
			ctrlSprtMoveByDrag.Instance.Reset();
	}

	public override bool IsEnd()
	{
		return Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == utilConstNumber.SHDisapeared;
	}

	public void Update()
	{
		int iAni = Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni != utilConstNumber.SHNormal) 
			return;

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickPrevious();
		}
	}
}
