/*
 * Base for screens managed by ctrlFrame. Subclasses supply Show, Hide and IsEnd, which SwitchFrame
 * drives, and the base lazily caches the Animator on the same GameObject, whose state gates
 * transitions. OnClickPrevious pops the owning frame only when the view is in the SHNormal state.
 * ReAssignPrevious wires the frame's shared back button to this view.
 */
using UnityEngine;

public abstract class ctrlView : MonoBehaviour
{
    public const string SoundSwitchView="Sod_SwitchView";
    public const string SoundBtnConfirm="Sod_BtnConfirm";

    protected bool m_bIsActive;
    protected ctrlFrame m_frameOwner = null;
    protected Animator m_Animator=null;

    public bool IsActive
    {
        get{ return m_bIsActive; }
        set { m_bIsActive=value;}
    }

    public ctrlFrame FrameOwner
    {
        get {return m_frameOwner;}
        set {m_frameOwner=value;}
    }
    public Animator Animator
    {
        get
        {
            if(m_Animator == null)
            {
                m_Animator = this.gameObject.GetComponent<Animator> ();
            }
            return m_Animator;
        }
    }

    public abstract void Show();
    public abstract void Hide();
    public abstract  bool IsEnd();


    public virtual void OnClickPrevious()
    {
        ptnSingletonMono<ctrlSoundMgr>.Instance.Play(ptnSingletonMono<ctrlSoundMgr>.Instance.ACBtnCancelClick);
        int shNow= Animator.GetCurrentAnimatorStateInfo (0).fullPathHash;
        if (shNow != utilConstNumber.SHNormal) {
            return;
        }   
        FrameOwner.PopView ();
    }

    public void ReAssignPrevious()
    {
        // Handlers are added only when both of the button's lists are empty, so the first view to
        // bind keeps the button until ClearPrevious empties the lists. The delegates refer to the
        // methods OnClickPrevious and PlaySound by name, with SoundSwitchView passed as
        // PlaySound's argument.
        if (FrameOwner.BtnPrevious != null && FrameOwner.BtnPrevious.onClick.Count==0 && FrameOwner.BtnPrevious.onClickBefore.Count==0) {
            EventDelegate evdTemp = new EventDelegate (this, "OnClickPrevious");
            FrameOwner.BtnPrevious.onClick.Add (evdTemp);
            EventDelegate evdTemp2= new EventDelegate (this, "PlaySound");
            evdTemp2.parameters[0] = new  EventDelegate.Parameter(SoundSwitchView);
            FrameOwner.BtnPrevious.onClickBefore.Add(evdTemp2);
        }
    }

    public void ClearPrevious()
    {
        FrameOwner.BtnPrevious.onClick.Clear ();
        FrameOwner.BtnPrevious.onClickBefore.Clear ();
    }

}
