/*
 * Keeps a stack of ctrlView screens and animates the moves between them. Each push or pop edits
 * m_listViews at once and starts SwitchFrame, which runs over later frames. SwitchFrame activates
 * the incoming view and plays Hide on the outgoing one only if its animator is in the SHNormal
 * state. It then waits for IsEnd, deactivates the outgoing view and calls Show on the incoming one
 * if it sits in SHDisapeared. The last list entry is the visible view and index 0 is the root;
 * _CheckBtnPrevious shows the back button only while more than one view is stacked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ctrlFrame : MonoBehaviour
{
    /// <summary>
    /// When false, PopView leaves a lone root view in place; when true it can hide and remove the
    /// root, leaving the stack empty.
    /// </summary>
    public bool PopRootView=false;
    public UIButton BtnPrevious=null;

    protected ctrlView m_viewCurrent=null;
    protected List<ctrlView> m_listViews = new List<ctrlView>();






    /// <summary>
    /// Example: with [A] stacked, pushing B runs SwitchFrame(A, B), the list becomes [A, B] and the
    /// back button appears.
    /// </summary>
    public void PushView(ctrlView viewNew)
    {
        viewNew.FrameOwner = this;    
        ctrlView viewPrevious = m_listViews.Count == 0 ? null:  m_listViews [m_listViews.Count - 1];
        StartCoroutine (SwitchFrame (viewPrevious, viewNew));
        m_listViews.Add (viewNew);
        _CheckBtnPrevious ();
    }

    /// <summary>
    /// Only records the view: it sets no owner, activates nothing, plays no animation and does not
    /// update the back button.
    /// </summary>
    public void PushViewWithoutShow(ctrlView viewNew)
    {
        m_listViews.Add (viewNew);
    }

    /// <summary>
    /// Overlays the new view: the current top is not hidden, and Show runs after fDelayTime
    /// seconds.
    /// </summary>
    public void PushViewNoHidePrevious(ctrlView viewNew,float fDelayTime=0f)
    {
        viewNew.FrameOwner = this;
        viewNew.gameObject.SetActive (true);
        StartCoroutine (ShowView (viewNew,fDelayTime));
        m_listViews.Add (viewNew);
        _CheckBtnPrevious ();
    }

    public void PushViewAndRemoveLast(ctrlView viewNew)
    {
        viewNew.FrameOwner = this;    
        ctrlView viewPrevious = m_listViews.Count==0? null:m_listViews[m_listViews.Count-1];
        StartCoroutine (SwitchFrame (viewPrevious, viewNew));
        m_listViews.RemoveAt (m_listViews.Count - 1);
        m_listViews.Add (viewNew);
        _CheckBtnPrevious ();
    }

    /// <summary>
    /// Removes the entries between the root and the current top, appends listPush without showing
    /// those views, then appends viewNew, which is the only view animated in.
    /// </summary>
    public void JumpTo(ctrlView viewNew,List<ctrlView> listPush)
    {
        if(m_listViews.Count==1)
            return ;

        ctrlView viewPrevious = m_listViews.Count - 1 < 0 ? null : m_listViews [m_listViews.Count - 1];
        m_listViews.RemoveRange (1, m_listViews.Count - 2);
        m_listViews.AddRange (listPush);
        StartCoroutine (SwitchFrame (viewPrevious, viewNew)); 
        m_listViews.Add (viewNew);
    }

    public void PopView()
    { 
        if(!PopRootView && m_listViews.Count==1)
            return ;
        // Example: [A, B, C] runs SwitchFrame(C, B) and leaves [A, B].
        ctrlView viewPrevious2 = m_listViews.Count - 2 < 0 ? null : m_listViews [m_listViews.Count - 2];
        ctrlView viewPrevious1 = m_listViews.Count - 1 < 0 ? null : m_listViews [m_listViews.Count - 1];
        StartCoroutine (SwitchFrame (viewPrevious1,viewPrevious2));
        if(m_listViews.Count-1>=0) m_listViews.RemoveAt (m_listViews.Count - 1);
        _CheckBtnPrevious ();
    }

    public void PopToRoot()
    {
        if (m_listViews.Count == 1)
            return;
        ctrlView viewPrevious2 = m_listViews.Count - 2 < 0 ? null : m_listViews [0];
        ctrlView viewPrevious1 = m_listViews.Count - 1 < 0 ? null : m_listViews [m_listViews.Count-1];
        StartCoroutine (SwitchFrame (viewPrevious1,viewPrevious2));     
        // Everything above the root is removed in one step, so only the top and the root take part
        // in the animation; [A, B, C] becomes [A] via SwitchFrame(C, A).
        m_listViews.RemoveRange (1, m_listViews.Count - 1);
        _CheckBtnPrevious ();
    }

    public void PopViewNoShowPrevious()
    {
        ctrlView viewPrevious = m_listViews.Count - 1 < 0 ? null : m_listViews [m_listViews.Count - 1];
        StartCoroutine (SwitchFrame (viewPrevious,null));
        m_listViews.RemoveAt (m_listViews.Count-1);
        _CheckBtnPrevious ();
    }

    protected void _CheckBtnPrevious()
    {
        if (BtnPrevious != null) {
            if (m_listViews.Count == 1 || m_listViews.Count==0) {
                BtnPrevious.gameObject.SetActive (false);         
            } else {
                BtnPrevious.gameObject.SetActive (true);        
            } 
        }
    }

    private IEnumerator SwitchFrame(ctrlView viewFrom, ctrlView viewTo)
    {
        if (viewTo != null) {
            viewTo.gameObject.SetActive (true);
        }

        // A view caught mid-animation is neither hidden nor deactivated, so it stays on screen.
        if (viewFrom != null) {
            if (viewFrom.Animator.GetCurrentAnimatorStateInfo (0).fullPathHash == utilConstNumber.SHNormal) {
                viewFrom.Hide ();
                // Polls IsEnd once every TimeOneFrame seconds rather than on every frame.
                while (!viewFrom.IsEnd ()) {
                    yield return new WaitForSeconds (utilConstNumber.TimeOneFrame);           
                }
                viewFrom.gameObject.SetActive (false);
            }
        }

        if (viewTo != null) {

            if (viewTo.Animator.GetCurrentAnimatorStateInfo (0).fullPathHash == utilConstNumber.SHDisapeared) {
                viewTo.Show ();
            }
        }
    }

    private IEnumerator ShowView(ctrlView viewShow, float fDelayTime)
    {
        yield return new WaitForSeconds (fDelayTime);

        if (viewShow != null) {
            if (viewShow.Animator.GetCurrentAnimatorStateInfo (0).fullPathHash == utilConstNumber.SHDisapeared) {
                viewShow.Show ();
            }
        }
    }

}
