using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

// The in-process tests share the stand-in engine's one scene.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the player as a separate process with its own data folder, writes commands to it and reads
/// what it prints.
/// </summary>
public sealed class PlayerRun : IDisposable
{
	public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
	public static readonly string DlcUrl = "file://" + Path.Combine(Root, "stubs/dlc") + "/";

	private readonly Process m_process;
	private readonly StringBuilder m_sbOut = new StringBuilder();
	private int m_iRead;
	private int m_iMark;

	/// <summary>A new data folder; a test may seed it before starting a run on it.</summary>
	public static string NewData()
	{
		string strData = Path.Combine(Path.GetTempPath(), "robotapp-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(strData);
		return strData;
	}

	/// <summary>Copies the content into a data folder, as an earlier complete download left it.</summary>
	public static void SeedDownload(string strData)
	{
		string strDlc = Path.Combine(Root, "stubs/dlc");
		foreach (string strFile in Directory.GetFiles(strDlc, "*", SearchOption.AllDirectories))
		{
			string strTo = Path.Combine(strData, Path.GetRelativePath(strDlc, strFile));
			Directory.CreateDirectory(Path.GetDirectoryName(strTo));
			File.Copy(strFile, strTo, true);
		}
	}

	public PlayerRun(string strData, string strDlcUrl = null, params string[] aExtraArgs)
	{
		string strConfig = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
		string strPlayer = Path.Combine(Root, "player/bin", strConfig, "net10.0/player.dll");
		ProcessStartInfo psi = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		foreach (string strArg in new[] { strPlayer, "--dlc", strDlcUrl ?? DlcUrl, "--data", strData }) psi.ArgumentList.Add(strArg);
		foreach (string strArg in aExtraArgs) psi.ArgumentList.Add(strArg);
		m_process = Process.Start(psi);
		m_process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_sbOut) m_sbOut.AppendLine(e.Data); };
		m_process.BeginOutputReadLine();
	}

	/// <summary>Sends the commands and returns what the player printed for them.</summary>
	public string Send(params string[] aCommands)
	{
		string strMark = "mark" + (++m_iMark);
		foreach (string strCommand in aCommands) m_process.StandardInput.WriteLine(strCommand);
		m_process.StandardInput.WriteLine(strMark);
		m_process.StandardInput.Flush();
		string strEnd = "[Player] unknown command: " + strMark;
		DateTime dtLimit = DateTime.Now.AddSeconds(60);
		while (DateTime.Now < dtLimit && !m_process.HasExited)
		{
			lock (m_sbOut)
			{
				string strAll = m_sbOut.ToString();
				int iEnd = strAll.IndexOf(strEnd, m_iRead, StringComparison.Ordinal);
				if (iEnd >= 0)
				{
					string strNew = strAll.Substring(m_iRead, iEnd - m_iRead);
					m_iRead = iEnd + strEnd.Length;
					return strNew;
				}
			}
			Thread.Sleep(20);
		}
		if (m_process.WaitForExit(5000)) m_process.WaitForExit();
		lock (m_sbOut) return m_sbOut.ToString().Substring(m_iRead);
	}

	public bool HasExited { get { return m_process.HasExited; } }

	public void Dispose()
	{
		if (!m_process.HasExited) m_process.Kill();
		m_process.Dispose();
	}
}
