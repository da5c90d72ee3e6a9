// Stand-in for the Crestron SDK's Crestron.SimplSharp.Net.Http (the processor can't be had here):
// real HTTP through System.Net.Http. Dispatch throws when nothing answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace Crestron.SimplSharp.Net.Http
{
	/// <summary>
	/// Only Post exists here, while the Crestron SDK's RequestType also has Get and other methods.
	/// </summary>
	public enum RequestType
	{
		Post
	}

	public class UrlParser
	{
		public readonly string Url;

		public UrlParser(string url)
		{
			this.Url = url;
		}
	}

	public class HttpHeader
	{
		public readonly string Name;
		public readonly string Value;

		public HttpHeader(string name, string value)
		{
			this.Name = name;
			this.Value = value;
		}
	}

	public class HttpHeaders
	{
		public readonly List<HttpHeader> All = new List<HttpHeader>();

		public void AddHeader(HttpHeader header)
		{
			this.All.Add(header);
		}
	}

	public class HttpClientRequest
	{
		public UrlParser Url;
		public RequestType RequestType;
		public readonly HttpHeaders Header = new HttpHeaders();
		public string ContentString = "";
	}

	public class HttpClientResponse
	{
		public int Code;
		public string ContentString;
	}

	public class HttpClient : IDisposable
	{
		private readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();

		public string UserAgent;

		public HttpClientResponse Dispatch(HttpClientRequest request)
		{
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(request.RequestType.ToString().ToUpperInvariant()), request.Url.Url);
			message.Content = new StringContent(request.ContentString);
			message.Headers.TryAddWithoutValidation("User-Agent", this.UserAgent);
			foreach (HttpHeader header in request.Header.All)
			{
				message.Headers.TryAddWithoutValidation(header.Name, header.Value);
			}
			using (HttpResponseMessage response = this.client.Send(message))
			{
				return new HttpClientResponse
				{
					Code = (int)response.StatusCode,
					ContentString = new StreamReader(response.Content.ReadAsStream()).ReadToEnd()
				};
			}
		}

		public void Dispose()
		{
			this.client.Dispose();
		}
	}
}
