/*
 * MD5 helpers that return the digest as a 32-character lower-case hex string. They accept text
 * (hashed as UTF-8 bytes), raw bytes, or a file read whole into memory, and all calls share one
 * static MD5 instance.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class utilMD5
{
	protected static MD5 MD5Instance = MD5.Create();
	
	public static string GetMd5Hash(string strInput)
	{
		// by string
		byte[] data = MD5Instance.ComputeHash(Encoding.UTF8.GetBytes(strInput));
		StringBuilder sb = new StringBuilder();
		
		for (int i = 0; i < data.Length; i++)
		{
			sb.Append(data[i].ToString("x2"));
		}
		
		return sb.ToString();
	}
	
	public static string GetMd5Hash(byte[] aryInput)
	{
		// by file bytes
		byte[] data = MD5Instance.ComputeHash(aryInput);
		StringBuilder sb = new StringBuilder();
		
		for (int i = 0; i < data.Length; i++)
		{
			sb.Append(data[i].ToString("x2"));
		}
		
		return sb.ToString();
	}
	
	public static string GetFileMd5Hash(string strPath)
	{
		// A missing file yields string.Empty rather than a hash.
		string rHash = string.Empty;
		if(System.IO.File.Exists(strPath))
		{
			using System.IO.FileStream oFile = new System.IO.FileStream(strPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
			byte[] aFileByteData = new byte[oFile.Length];
			int iFileLength = (int)oFile.Length;
			int iOffset = 0;
			// Read may return fewer bytes than requested, so the loop continues until the whole
			// file is read or Read returns 0.
			while(iFileLength > 0)
			{
				int iRead = oFile.Read(aFileByteData, iOffset, iFileLength);
				if(iRead == 0)
				{
					break;
				}
				iOffset += iRead;
				iFileLength -= iRead;
			}
			
			rHash = utilMD5.GetMd5Hash(aFileByteData);
		}
		return rHash;
	}
	
	public static bool VerifyMd5Hash(string strInput, string strHash)
	{
		string hashOfInput = GetMd5Hash(strInput);
		// The compare is case-insensitive, so an upper-case hex hash matches the lower-case
		// output.
		StringComparer comparer = StringComparer.OrdinalIgnoreCase;
		if (0 == comparer.Compare(hashOfInput, strHash))
		{
			return true;
		}
		return false;
	}
}
