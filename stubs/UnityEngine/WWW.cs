// Stand-in for Unity's WWW and WWWForm: a real HTTP GET, or a POST of the form's fields as
// application/x-www-form-urlencoded, sent in the background (UnityWebRequest in Networking.cs).
// keepWaiting turns when the reply is in, so a coroutine's `yield return www` resumes on a later frame. error is
// Unity's: null on success, the network failure ("Cannot connect to destination host") or the HTTP status of an
// error reply ("404 Not Found"); text and bytes hold the reply's body.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			if (value == null) throw new ArgumentNullException("value");
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	public class WWW : CustomYieldInstruction
	{
		readonly UnityWebRequest request;

		public WWW(string url) { request = UnityWebRequest.Get(url); }

		public WWW(string url, WWWForm form) { request = UnityWebRequest.Post(url, form.fields); }

		public override bool keepWaiting { get { return !request.isDone; } }

		public byte[] bytes
		{
			get
			{
				if (!request.isDone || request.networkError != null) return new byte[0];
				return request.data;
			}
		}

		public string text
		{
			get
			{
				byte[] data = bytes;
				Encoding encoding = Encoding.UTF8;
				if (!string.IsNullOrEmpty(request.charset))
				{
					try { encoding = Encoding.GetEncoding(request.charset.Trim('"')); }
					catch (ArgumentException) { encoding = Encoding.UTF8; }
				}
				int skip = 0;
				if (encoding is UTF8Encoding && data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF) skip = 3;
				return encoding.GetString(data, skip, data.Length - skip);
			}
		}

		public string error
		{
			get
			{
				if (!request.isDone) return null;
				if (request.networkError != null) return request.networkError;
				if (request.responseCode >= 400) return request.responseCode + " " + StatusText(request.responseCode);
				return null;
			}
		}

		// "Not Found" for 404: the reason phrase from the status name
		static string StatusText(long code)
		{
			string name = ((HttpStatusCode)code).ToString();
			if (name == code.ToString()) return "Unknown";
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < name.Length; i++)
			{
				if (i > 0 && char.IsUpper(name[i])) sb.Append(' ');
				sb.Append(name[i]);
			}
			return sb.ToString();
		}
	}
}
