// Stand-in for Unity's UnityEngine.Networking: GameConfig imports the namespace and uses nothing from it. The HTTP
// transfer behind the WWW stand-in lives here, as Unity's WWW runs on its UnityWebRequest: a real request sent in
// the background with HttpClient; isDone turns when the reply (or the failure) is in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	/// <summary>
	/// This class is internal, and Get and Post start the transfer at once. Unity's UnityWebRequest
	/// is public and sends only when SendWebRequest is called.
	/// </summary>
	internal sealed class UnityWebRequest
	{
		/// <summary>
		/// Every request here gives up after 30 seconds and finishes with "Request timeout", while
		/// Unity's UnityWebRequest has no timeout by default.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		internal readonly string url;
		internal long responseCode;
		internal string networkError;
		internal string charset;
		internal byte[] data = new byte[0];
		volatile bool done;

		internal bool isDone { get { return done; } }

		UnityWebRequest(string url) { this.url = url; }

		internal static UnityWebRequest Get(string url)
		{
			UnityWebRequest request = new UnityWebRequest(url);
			request.Send(HttpMethod.Get, null);
			return request;
		}

		internal static UnityWebRequest Post(string url, List<KeyValuePair<string, string>> fields)
		{
			UnityWebRequest request = new UnityWebRequest(url);
			request.Send(HttpMethod.Post, new FormUrlEncodedContent(fields));
			return request;
		}

		void Send(HttpMethod method, HttpContent content)
		{
			Uri uri;
			if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				Finish("Malformed URL");
				return;
			}
			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
			{
				Finish("Unsupported Protocol");
				return;
			}
			HttpRequestMessage message = new HttpRequestMessage(method, uri);
			message.Content = content;
			Task.Run(() => Transfer(message));
		}

		void Transfer(HttpRequestMessage message)
		{
			string failure = null;
			try
			{
				using (HttpResponseMessage response = client.Send(message))
				{
					responseCode = (long)response.StatusCode;
					if (response.Content.Headers.ContentType != null)
						charset = response.Content.Headers.ContentType.CharSet;
					using (Stream stream = response.Content.ReadAsStream())
					using (MemoryStream memory = new MemoryStream())
					{
						stream.CopyTo(memory);
						data = memory.ToArray();
					}
				}
			}
			catch (HttpRequestException e)
			{
				failure = NetworkErrorText(e);
			}
			catch (TaskCanceledException)
			{
				failure = "Request timeout";
			}
			catch (Exception e)
			{
				failure = "Unknown Error: " + e.Message;
			}
			finally
			{
				message.Dispose();
			}
			Finish(failure);
		}

		// Unity's texts for a request that got no reply
		static string NetworkErrorText(HttpRequestException e)
		{
			switch (e.HttpRequestError)
			{
				case HttpRequestError.NameResolutionError: return "Cannot resolve destination host";
				case HttpRequestError.ConnectionError: return "Cannot connect to destination host";
				case HttpRequestError.SecureConnectionError: return "Unable to complete SSL connection";
				case HttpRequestError.ProxyTunnelError: return "Cannot resolve proxy";
				case HttpRequestError.ResponseEnded: return "Failed to receive data";
				case HttpRequestError.InvalidResponse: return "Received no data in response";
				case HttpRequestError.ConfigurationLimitExceeded: return "Redirect limit exceeded";
				default: return "Cannot connect to destination host";
			}
		}

		void Finish(string failure)
		{
			networkError = failure;
			done = true;
		}
	}
}
