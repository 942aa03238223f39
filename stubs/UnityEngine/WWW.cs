// Stand-in for Unity's WWW and WWWForm: a real HTTP GET, or a POST of the form's fields, run in the background;
// a coroutine that yields it resumes once it is done. error is null on success, or Unity's kind of message.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task request;
		byte[] data = new byte[0];
		string errorText;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			request = Task.Run(() => Send(url, form));
		}

		public string url { get; private set; }

		public bool isDone { get { return request.IsCompleted; } }

		public override bool keepWaiting { get { return !request.IsCompleted; } }

		public float progress { get { return isDone ? 1f : 0f; } }

		public string error { get { return isDone ? errorText : null; } }

		public byte[] bytes { get { return isDone ? data : new byte[0]; } }

		public string text { get { return isDone ? Encoding.UTF8.GetString(data) : ""; } }

		async Task Send(string address, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = form == null
					? await client.GetAsync(address)
					: await client.PostAsync(address, new FormUrlEncodedContent(form.fields));
				data = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				errorText = e is HttpRequestException || e is TaskCanceledException ? "Cannot connect to destination host" : e.Message;
			}
		}

		public void Dispose() { }
	}
}
