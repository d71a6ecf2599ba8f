// Stand-in for NGUI's UIButtonColor, UIButton and UICamera: the host presses and clicks a button.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public Color defaultColor = Color.white;
	public State state = State.Normal;
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onClickBefore = new List<EventDelegate>();

	/// <summary>A click runs onClickBefore, then onClick.</summary>
	public void OnClick()
	{
		EventDelegate.Execute(onClickBefore);
		EventDelegate.Execute(onClick);
	}
}

public static class UICamera
{
	public enum ControlScheme { Mouse, Touch, Controller }

	/// <summary>Touch while the host gives touches, else Mouse.</summary>
	public static ControlScheme currentScheme { get { return Input.touchCount > 0 ? ControlScheme.Touch : ControlScheme.Mouse; } }
}
