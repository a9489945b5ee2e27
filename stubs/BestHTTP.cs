// Stand-in for BestHTTP: a real GET through HttpClient; the callback runs on the frame loop with the
// response, or with none when the request fails.
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPResponse
	{
		public byte[] Data { get; internal set; }
		public string DataAsText { get { return Encoding.UTF8.GetString(Data); } }
	}

	/// <summary>An IEnumerator that ends when the request is done.</summary>
	public class HTTPRequest : IEnumerator
	{
		Uri uri;
		OnRequestFinishedDelegate callback;
		bool done;

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
		{
			this.uri = uri;
			this.callback = callback;
		}

		public void Send()
		{
			Http.Get(uri.ToString(), (data, error) => {
				done = true;
				callback(this, data == null ? null : new HTTPResponse { Data = data });
			});
		}

		public object Current { get { return null; } }
		public bool MoveNext() { return !done; }
		public void Reset() { }
	}
}
