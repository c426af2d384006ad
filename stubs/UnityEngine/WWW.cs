// Stand-in for UnityEngine.WWW and WWWForm (engine not available here): requests run with HttpClient on a background task.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		/// <summary>
		/// Requests give up after 20 s and report the exception message as error; Unity's WWW sets
		/// no such timeout by default.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		static readonly List<WWW> pending = new List<WWW>();
		readonly Task task;
		volatile bool done;
		byte[] body = new byte[0];
		string failure;

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, form.Build()) { }
		WWW(string url, HttpContent content)
		{
			lock (pending) pending.Add(this);
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r = content == null ? await client.GetAsync(url) : await client.PostAsync(url, content);
					body = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { failure = e.Message; }
				finally { done = true; }
			});
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done ? body : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		internal void WaitDone() { try { task.Wait(TimeSpan.FromSeconds(25)); } catch (AggregateException) { } }
		internal static void FinishPending()
		{
			WWW[] all;
			lock (pending) { all = pending.ToArray(); pending.Clear(); }
			foreach (WWW w in all) w.WaitDone();
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<(string field, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			files.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}

		internal HttpContent Build()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			var m = new MultipartFormDataContent();
			foreach (var f in fields) m.Add(new StringContent(f.Value), f.Key);
			foreach (var f in files)
			{
				var b = new ByteArrayContent(f.data);
				b.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime);
				m.Add(b, f.field, f.file);
			}
			return m;
		}
	}
}
