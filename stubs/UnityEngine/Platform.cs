// Stand-in for Unity's Application, Debug, PlayerPrefs, Input, Touch, KeyCode, SystemLanguage and
// RuntimePlatform: the host sets the device's values and the input of each frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static string persistentDataPath { get; set; } = ".";
		public static string version { get; set; } = "1.05";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		/// <summary>True once the game asked to quit; the host ends after that frame.</summary>
		public static bool isQuitting { get; private set; }

		public static void Quit()
		{
			Console.WriteLine("[Quit]");
			isQuitting = true;
		}

		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("[Log] " + message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
	}

	/// <summary>Kept in a file in persistentDataPath, read back on the next run.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> s_mapInts;
		private static string s_strPath;

		private static Dictionary<string, int> _Ints()
		{
			string strPath = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
			if (s_mapInts == null || s_strPath != strPath)
			{
				s_strPath = strPath;
				s_mapInts = new Dictionary<string, int>();
				if (File.Exists(strPath))
				{
					foreach (string strLine in File.ReadAllLines(strPath))
					{
						int iEq = strLine.LastIndexOf('=');
						if (iEq > 0 && int.TryParse(strLine.Substring(iEq + 1), out int iValue)) s_mapInts[strLine.Substring(0, iEq)] = iValue;
					}
				}
			}
			return s_mapInts;
		}

		public static int GetInt(string key, int defaultValue = 0) { return _Ints().TryGetValue(key, out int i) ? i : defaultValue; }

		public static void SetInt(string key, int value) { _Ints()[key] = value; }

		public static void Save()
		{
			List<string> listLines = new List<string>();
			foreach (KeyValuePair<string, int> kv in _Ints()) listLines.Add(kv.Key + "=" + kv.Value);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(s_strPath, listLines);
		}
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	/// <summary>What the host gives for the frame that runs next.</summary>
	public static class Input
	{
		private static HashSet<KeyCode> s_setKeys = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_setKeysBefore = new HashSet<KeyCode>();
		private static Touch[] s_aTouches = new Touch[0];

		/// <summary>A phone has no mouse.</summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return s_aTouches.Length; } }
		public static Touch GetTouch(int index) { return s_aTouches[index]; }
		/// <summary>Held in this frame and not in the one before.</summary>
		public static bool GetKeyDown(KeyCode key) { return s_setKeys.Contains(key) && !s_setKeysBefore.Contains(key); }
		public static bool GetMouseButton(int button) { return false; }

		/// <summary>The host's call: the keys held and the fingers on the screen for the next frame.</summary>
		public static void SetFrame(IEnumerable<KeyCode> keys, Vector2[] aTouchPositions)
		{
			Touch[] aTouches = new Touch[aTouchPositions.Length];
			for (int i = 0; i < aTouches.Length; i++)
			{
				aTouches[i].position = aTouchPositions[i];
				aTouches[i].deltaPosition = i < s_aTouches.Length ? aTouchPositions[i] - s_aTouches[i].position : Vector2.zero;
			}
			s_aTouches = aTouches;
			s_setKeysBefore = s_setKeys;
			s_setKeys = new HashSet<KeyCode>(keys);
		}
	}
}
