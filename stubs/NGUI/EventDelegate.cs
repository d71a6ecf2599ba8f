// Stand-in for NGUI's EventDelegate: a method of a MonoBehaviour, found by name, with its parameters.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public class Parameter
	{
		public object value;
		public Parameter() { }
		public Parameter(object value) { this.value = value; }
	}

	private readonly MonoBehaviour m_target;
	private readonly MethodInfo m_method;
	/// <summary>One for each parameter of the method.</summary>
	public Parameter[] parameters;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_target = target;
		m_method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		parameters = new Parameter[m_method == null ? 0 : m_method.GetParameters().Length];
		for (int i = 0; i < parameters.Length; i++) parameters[i] = new Parameter();
	}

	/// <summary>
	/// Returns nothing in this stub, while NGUI's EventDelegate.Execute returns a bool telling
	/// whether the call was made.
	/// </summary>
	public void Execute()
	{
		if (m_target == null || m_method == null) return;
		object[] aArgs = new object[parameters.Length];
		for (int i = 0; i < aArgs.Length; i++) aArgs[i] = parameters[i].value;
		m_method.Invoke(m_target, aArgs);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}
}
