// Stand-in for Unity's WWW: fetches http(s):// with HttpClient and file:// from disk.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task<(byte[] bytes, string error)> m_task;

		public WWW(string url)
		{
			m_task = url.StartsWith("file://") ? Task.FromResult(_ReadFile(new Uri(url).LocalPath)) : _Fetch(url);
		}

		private static (byte[], string) _ReadFile(string strPath)
		{
			try { return (File.ReadAllBytes(strPath), null); }
			catch (Exception ex) { return (new byte[0], ex.Message); }
		}

		private static async Task<(byte[], string)> _Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage resp = await s_client.GetAsync(url))
				{
					if (!resp.IsSuccessStatusCode) return (new byte[0], (int)resp.StatusCode + " " + resp.ReasonPhrase);
					return (await resp.Content.ReadAsByteArrayAsync(), null);
				}
			}
			catch (Exception ex) { return (new byte[0], ex.Message); }
		}

		/// <summary>The frames are simulated, so a coroutine waiting on it waits for the transfer to end.</summary>
		internal bool WaitDone()
		{
			m_task.Wait();
			return true;
		}

		public byte[] bytes { get { return m_task.Result.bytes; } }
		public int size { get { return bytes.Length; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		/// <summary>Null on success, the status or failure text otherwise.</summary>
		public string error { get { return m_task.Result.error; } }
	}
}
