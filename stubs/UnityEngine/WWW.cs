// Stand-in for UnityEngine.WWW and WWWForm: http(s) through HttpClient, always sent to the
// WWW_SERVER setting (a base URL on this machine) and never to the host the code names; file://
// URLs and rooted paths read from disk. So that runs repeat, each frame first waits (bounded, in
// real time) for the requests in flight, then each WWW takes in at most 64 KiB of what it received.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : YieldInstruction, IDisposable
	{
		static string server;
		/// <summary>Base URL every remote request goes to: set here, else the WWW_SERVER environment variable (the Player's --server); null: none.</summary>
		public static string Server {
			get { return server ?? Environment.GetEnvironmentVariable ("WWW_SERVER"); }
			set { server = value; }
		}
		/// <summary>Bytes a WWW takes in per frame.</summary>
		const int BytesPerFrame = 64 * 1024;
		/// <summary>Longest real-time wait of one frame for the requests in flight.</summary>
		static readonly TimeSpan FrameWait = TimeSpan.FromSeconds (10);

		static readonly HttpClient client = new HttpClient (new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds (30) };
		static readonly List<WWW> inFlight = new List<WWW> ();

		class Reply
		{
			public byte[] body;
			public string error;
		}

		Task<Reply> fetch;
		CancellationTokenSource cancel = new CancellationTokenSource ();
		byte[] data = new byte[0];
		int taken;
		string failure;
		bool received, done;

		public WWW (string url) : this (url, (WWWForm)null) { }

		public WWW (string url, WWWForm form)
		{
			fetch = Start (url ?? "", form, cancel.Token);
			lock (inFlight) inFlight.Add (this);
		}

		public static WWW LoadFromCacheOrDownload (string url, int version) { return new WWW (url); }

		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : data.Length == 0 ? 0f : (float)taken / data.Length; } }
		/// <summary>Null on success; a message for a failed request or an HTTP error status.</summary>
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text {
			get {
				byte[] b = bytes;
				int skip = b.Length >= 3 && b [0] == 0xEF && b [1] == 0xBB && b [2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString (b, skip, b.Length - skip);
			}
		}
		public Texture2D texture {
			get {
				Texture2D t = new Texture2D (2, 2);
				t.LoadImage (bytes);
				return t;
			}
		}
		public void LoadImageIntoTexture (Texture2D tex) { tex.LoadImage (bytes); }
		public AssetBundle assetBundle { get { return AssetBundle.FromBytes (bytes); } }

		public void Dispose ()
		{
			cancel.Cancel ();
			lock (inFlight) inFlight.Remove (this);
		}

		internal override bool KeepWaiting () { return !done; }

		/// <summary>At the start of each frame: waits for what is in flight, then each WWW takes in its next share.</summary>
		internal static void FrameStep ()
		{
			WWW[] all;
			lock (inFlight) all = inFlight.ToArray ();
			if (all.Length == 0) return;
			List<Task> pending = new List<Task> ();
			foreach (WWW w in all)
				if (!w.fetch.IsCompleted) pending.Add (w.fetch);
			if (pending.Count > 0) {
				try {
					Task.WaitAll (pending.ToArray (), FrameWait);
				} catch (AggregateException) {
				}
			}
			foreach (WWW w in all)
				if (w.fetch.IsCompleted) w.TakeIn ();
		}

		void TakeIn ()
		{
			if (!received) {
				received = true;
				Reply r = fetch.IsCompletedSuccessfully ? fetch.Result : new Reply { error = "Request aborted" };
				data = r.body ?? new byte[0];
				failure = r.error;
				if (failure != null) taken = data.Length;
			}
			taken = Math.Min (data.Length, taken + BytesPerFrame);
			if (taken < data.Length) return;
			done = true;
			lock (inFlight) inFlight.Remove (this);
		}

		// ---- where a request goes ----

		static Task<Reply> Start (string url, WWWForm form, CancellationToken token)
		{
			Match m = Regex.Match (url, @"^([A-Za-z][A-Za-z0-9+.-]*):(?![0-9])");
			string scheme = m.Success && m.Groups [1].Length > 1 ? m.Groups [1].Value.ToLowerInvariant () : null;
			if (scheme == "file")
				return Task.FromResult (ReadFile (url.Substring ("file://".Length)));
			if (scheme == null && Path.IsPathRooted (url))
				return Task.FromResult (ReadFile (url));
			if (scheme != null && scheme != "http" && scheme != "https")
				return Task.FromResult (new Reply { error = "Unsupported protocol: " + url });
			Uri named;
			if (!Uri.TryCreate (scheme == null ? "http://" + url : url, UriKind.Absolute, out named) || named.Host.Length == 0)
				return Task.FromResult (new Reply { error = "Malformed URL: " + url });
			string baseUrl = Server;
			Uri baseUri;
			if (string.IsNullOrEmpty (baseUrl))
				return Task.FromResult (new Reply { error = "Cannot connect to destination host (" + named.Host + "): no WWW_SERVER set" });
			if (!Uri.TryCreate (baseUrl, UriKind.Absolute, out baseUri) || !baseUri.IsLoopback)
				return Task.FromResult (new Reply { error = "Cannot connect to destination host: WWW_SERVER " + baseUrl + " is not on this machine" });
			Uri target = new Uri (baseUrl.TrimEnd ('/') + named.PathAndQuery);
			HttpRequestMessage request = new HttpRequestMessage (form == null ? HttpMethod.Get : HttpMethod.Post, target);
			request.Headers.Add ("X-Original-Host", named.Authority);
			if (form != null) request.Content = form.Content ();
			return Task.Run (() => Send (request, token));
		}

		static async Task<Reply> Send (HttpRequestMessage request, CancellationToken token)
		{
			try {
				using (HttpResponseMessage response = await client.SendAsync (request, token).ConfigureAwait (false)) {
					Reply r = new Reply { body = await response.Content.ReadAsByteArrayAsync (token).ConfigureAwait (false) };
					if (!response.IsSuccessStatusCode) r.error = (int)response.StatusCode + " " + response.ReasonPhrase;
					return r;
				}
			} catch (OperationCanceledException) {
				return new Reply { error = "Request timed out or aborted" };
			} catch (HttpRequestException e) {
				return new Reply { error = "Cannot connect to destination host: " + e.Message };
			}
		}

		static Reply ReadFile (string path)
		{
			if (!File.Exists (path) && File.Exists (Uri.UnescapeDataString (path))) path = Uri.UnescapeDataString (path);
			try {
				return new Reply { body = File.ReadAllBytes (path) };
			} catch (Exception e) {
				return new Reply { error = "Couldn't open file " + path + ": " + e.Message };
			}
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();
		readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>> ();

		public void AddField (string fieldName, string value) { fields.Add (new KeyValuePair<string, string> (fieldName, value ?? "")); }

		public void AddBinaryData (string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add (Tuple.Create (fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		/// <summary>Multipart when a file is posted, else url-encoded, as WWWForm sends them.</summary>
		internal HttpContent Content ()
		{
			if (files.Count == 0) return new FormUrlEncodedContent (fields);
			MultipartFormDataContent body = new MultipartFormDataContent ();
			foreach (KeyValuePair<string, string> f in fields) body.Add (new StringContent (f.Value, Encoding.UTF8), f.Key);
			foreach (Tuple<string, byte[], string, string> f in files) {
				ByteArrayContent part = new ByteArrayContent (f.Item2);
				part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue (f.Item4);
				body.Add (part, f.Item1, f.Item3);
			}
			return body;
		}
	}
}
