// Stand-in for Unity's coroutines: Coroutine, YieldInstruction, WaitForSeconds and WaitForEndOfFrame.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_fSeconds;
		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// A running routine. It resumes on null or any other value at the next frame, on WaitForSeconds
	/// when the time has passed, on WaitForEndOfFrame at the end of a frame, on a Coroutine when that
	/// one ends, and on WWW or AssetBundleCreateRequest when they are done.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		private readonly MonoBehaviour m_owner;
		private readonly IEnumerator m_routine;
		private object m_objWait;
		private int m_iWaitFrame;
		private double m_dWaitTime;
		private bool m_bWaitInEnd;
		internal bool m_bDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}

		internal bool IsReady(bool bEndOfFrame)
		{
			switch (m_objWait)
			{
				case WaitForEndOfFrame _: return bEndOfFrame && (Engine.FrameCount > m_iWaitFrame || !m_bWaitInEnd && Engine.InFrame);
				case WaitForSeconds wait: return !bEndOfFrame && Engine.FrameCount > m_iWaitFrame && Engine.Time - m_dWaitTime >= wait.m_fSeconds - 1e-6;
				case Coroutine co: return co.m_bDone;
				case WWW www: return !bEndOfFrame && Engine.FrameCount > m_iWaitFrame && www.WaitDone();
				default: return !bEndOfFrame && Engine.FrameCount > m_iWaitFrame;
			}
		}

		internal void Step()
		{
			bool bMore = false;
			Engine.Invoke(() => bMore = m_routine.MoveNext());
			if (!bMore || m_bDone)
			{
				m_bDone = true;
				m_owner.m_listCoroutines.Remove(this);
				return;
			}
			m_objWait = m_routine.Current;
			m_dWaitTime = Engine.Time;
			m_iWaitFrame = Engine.FrameCount;
			m_bWaitInEnd = Engine.InEndOfFrame || !Engine.InFrame;
		}
	}
}
