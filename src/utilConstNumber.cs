/*
 * Shared constants for the game, plus a CSV reader that turns comma-separated text into 2D float
 * or string arrays. Views compare the animator state hashes here against
 * GetCurrentAnimatorStateInfo(0).fullPathHash to decide whether a show or hide trigger may fire.
 * The reader splits on '\n' and ',', takes its column count from the first row, and returns null
 * when the file does not exist, the bytes are null or empty, or the TextAsset is null.
 */
using UnityEngine;

public class utilConstNumber
{
	public const int ServerVersion = 3;

	public const int LayerScene = 8;

	public static readonly Quaternion QtRotY90 = Quaternion.Euler(0f, 90f, 0f);
	public static readonly Quaternion QtRotY90Minus = Quaternion.Euler(0f, -90f, 0f);
	public static readonly Vector3 OrigRobotRot = new Vector3(0f, -180f, 0f);

	public const int RobotAnimRandomMin = 0;
	public const int RobotAnimRandomMax = 2;

	public const float DragThresholdMouse = 4f;
	public const float DragThresholdTouch = 40f;

	public const float FramePerSecond = 30f;
	/// <summary>
	/// 1/30 s is about 0.033 s; the integer literal 1 divided by a float constant gives float
	/// division.
	/// </summary>
	public const float TimeOneFrame = 1/FramePerSecond;
	public const float DefaultWaitingTime = 1f;
	public const float TutorialTime = 5f;

	public const float RobotRotateRate = -1f;

	public const float RobotRotateRateButton = -10f;

	public const float TouchScaleFactor = 0.01f;
	public const float ModelScaleInUI = 300f;

	public const float MaxVolumn = 1f;
	public const float MinVolumn = 0f;

	public const int MaxRobotModelInRam = 2;
	// Show
	public static int SHNormal = Animator.StringToHash("Base Layer.Normal");
	public static int SHDisapeared = Animator.StringToHash("Base Layer.Disappeared");
	public static int SHShow = Animator.StringToHash("Base Layer.Show");
	public static int SHHide = Animator.StringToHash("Base Layer.Hide");

	public static int SHAct14 = Animator.StringToHash("Base Layer.act14");

	/// <summary>
	/// 1/1.7 is about 0.588 per channel, with full alpha.
	/// </summary>
	public static readonly Color CrGray = new Color(1/1.7f, 1/1.7f, 1/1.7f, 1);
	public static readonly Color CrWhite = new Color(1, 1, 1, 1);

	public static readonly Vector2 ModelScale = new Vector2(0.3f, 4f);
}

public class utilCsvReader
{
	public static float[,] ReadFloat(string strFileName)
	{
		float[,] rStatistics = null;
		if(System.IO.File.Exists(strFileName))
		{
			using System.IO.StreamReader reader = new System.IO.StreamReader(strFileName);
			string strContent = reader.ReadToEnd();
			string[] strRow = strContent.Split('\n');
			// The column count comes from the first row. A later row with more fields throws
			// IndexOutOfRangeException, and a field that fails to parse stays 0.
			string[] strData = strRow[0].Trim().Split(',');
			
			// The file overloads leave out the last piece produced by splitting on '\n':
			// 'a,b\nc,d\n' splits into three pieces and gives a 2x2 array.
			rStatistics = new float[strRow.Length-1, strData.Length];
			
			for(int i = 0; i < strRow.Length-1; i++)
			{
				// Trim also strips a trailing '\r', so Windows line endings parse.
				strData = strRow[i].Trim().Split(',');			
				for(int j = 0; j < strData.Length; j++)
				{
					float.TryParse(strData[j], out rStatistics[i,j]);
				}
			}
		}
		return rStatistics;
	}
	
	public static float[,] ReadFloat(byte[] aryBytes)
	{
		float[,] rStatistics = null;
		if(aryBytes != null && aryBytes.Length != 0)
		{
			string strContent = System.Text.Encoding.Default.GetString(aryBytes);
			string[] strRow = strContent.Split('\n');
			string[] strData = strRow[0].Trim().Split(',');
			
			// The byte and TextAsset overloads keep every piece, so a trailing newline adds one
			// all-zero row.
			rStatistics = new float[strRow.Length, strData.Length];
			
			for(int i = 0; i < strRow.Length; i++)
			{
				strData = strRow[i].Trim().Split(',');			
				for(int j = 0; j < strData.Length; j++)
				{
					float.TryParse(strData[j], out rStatistics[i,j]);
				}
			}
		}
		return rStatistics;
	}
	
	public static float[,] ReadFloat(TextAsset txtFile)
	{
		float[,] rStatistics = null;
		if(txtFile != null)
		{
			string strContent = txtFile.text;
			string[] strRow = strContent.Split('\n');
			string[] strData = strRow[0].Trim().Split(',');
			
			rStatistics = new float[strRow.Length, strData.Length];
			
			for(int i = 0; i < strRow.Length; i++)
			{
				strData = strRow[i].Trim().Split(',');			
				for(int j = 0; j < strData.Length; j++)
				{
					float.TryParse(strData[j], out rStatistics[i,j]);
				}
			}
		}
		return rStatistics;
	}
	
	public static string[,] ReadString(string strFileName)
	{
		string[,] rStatistics = null;
		if(System.IO.File.Exists(strFileName))
		{
			using System.IO.StreamReader reader = new System.IO.StreamReader(strFileName);
			string strContent = reader.ReadToEnd();
			string[] strRow = strContent.Split('\n');
			string[] strData = strRow[0].Trim().Split(',');
			
			rStatistics = new string[strRow.Length-1, strData.Length];
			
			for(int i = 0; i < strRow.Length - 1; i++)
			{
				strData = strRow[i].Trim().Split(',');			
				for(int j = 0; j < strData.Length; j++)
				{
					rStatistics[i,j] = strData[j];
				}
			}
		}
		return rStatistics;
	}
	
}
