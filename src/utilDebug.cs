/*
 * Thin logging wrapper over UnityEngine.Debug that picks Log, LogWarning or LogError by level.
 */
using UnityEngine;
using System.Diagnostics;

public static class utilDebug
{
	public enum EM_LOG_LEVEL
	{
		COMMON = 0,
		WARNNING = 1,
		ERROR = 2
	}
	
	/// <summary>
	/// Because of Conditional, calls and the evaluation of their arguments are removed from builds
	/// that do not define DEBUG.
	/// </summary>
	[Conditional("DEBUG")]
	public static void Assert(bool bCondition, string strLog)
	{
		if(!bCondition)
		{
			UnityEngine.Debug.LogError(strLog);
		}
	}
	
	public static void Log(EM_LOG_LEVEL emLogLevel, string strLog)
	{
		switch(emLogLevel)
		{
		case EM_LOG_LEVEL.COMMON: 
			UnityEngine.Debug.Log(strLog); 
			break;
		case EM_LOG_LEVEL.WARNNING: 
			UnityEngine.Debug.LogWarning(strLog); 
			break;
		case EM_LOG_LEVEL.ERROR: 
			UnityEngine.Debug.LogError(strLog); 
			break;
		}
	}
}
