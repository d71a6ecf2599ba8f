// Stand-in for Unity's Animator and RuntimeAnimatorController: states, triggers and timed transitions.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int fullPathHash;
	}

	/// <summary>A default state, transitions taken by a trigger, and transitions taken after a time.</summary>
	public class RuntimeAnimatorController : Object
	{
		internal readonly string m_strDefaultState;
		internal readonly List<(string from, string trigger, float seconds, string to)> m_listTransitions = new List<(string, string, float, string)>();

		public RuntimeAnimatorController(string strDefaultState) { m_strDefaultState = strDefaultState; }

		public void AddTrigger(string strFrom, string strTrigger, string strTo) { m_listTransitions.Add((strFrom, strTrigger, 0f, strTo)); }

		public void AddTimed(string strFrom, float fSeconds, string strTo) { m_listTransitions.Add((strFrom, null, fSeconds, strTo)); }
	}

	public class Animator : Behaviour
	{
		private RuntimeAnimatorController m_controller;
		private readonly HashSet<string> m_setTriggers = new HashSet<string>();
		private float m_fStateTime;

		/// <summary>The current state's name; null with no controller.</summary>
		public string stateName { get; private set; }

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_controller; }
			set { m_controller = value; stateName = value == null ? null : value.m_strDefaultState; m_fStateTime = 0f; }
		}

		/// <summary>Any fixed string hash (FNV-1a).</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { fullPathHash = stateName == null ? 0 : StringToHash("Base Layer." + stateName) };
		}

		/// <summary>The trigger stays set until a transition takes it.</summary>
		public void SetTrigger(string name) { m_setTriggers.Add(name); }

		internal void Advance(float fDeltaTime)
		{
			if (m_controller == null) return;
			m_fStateTime += fDeltaTime;
			foreach (var tr in m_controller.m_listTransitions)
			{
				if (tr.from != stateName) continue;
				bool bTake = tr.trigger != null ? m_setTriggers.Remove(tr.trigger) : m_fStateTime >= tr.seconds - 1e-4f;
				if (bTake)
				{
					stateName = tr.to;
					m_fStateTime = 0f;
					return;
				}
			}
		}
	}
}
