/*
 * Gives the system language and picks the name postfix: "_tw" for Traditional Chinese, "_cn" for
 * any other language.
 */
using UnityEngine;

public static class utilNames
{
	public static SystemLanguage GetSystemLanguage
	{
		get { return Application.systemLanguage; }
	}

	public static string PostfixLanguage
	{
		get { return GetSystemLanguage == SystemLanguage.ChineseTraditional ? "_tw" : "_cn"; }
	}
}
