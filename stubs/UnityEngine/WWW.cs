// Stand-in for the engine's WWW: a real HTTP GET/POST on a background task. Every URL's scheme+host+port is replaced
// by the GAME_SERVER_URL setting (default http://127.0.0.1:<GAME_SERVER_PORT or 8787>), so only this machine is reached.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { RequestHeaderEncodingSelector = (n, r) => Encoding.UTF8 })
		{ Timeout = TimeSpan.FromSeconds(30) };

		volatile bool done;
		byte[] data = new byte[0];
		string failure;

		readonly string url;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, headers, -1) { }
		WWW(string url, byte[] postData, Hashtable headers, int cacheVersion)
		{
			this.url = url;
			string target = ServerUrl(url);
			Task.Run(() => Fetch(target, postData, headers, cacheVersion));
		}
		WWW(byte[] cached, string url) { this.url = url; data = cached; done = true; }

		static string ServerUrl(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(server))
				server = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8787");
			Uri uri;
			string rest = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.PathAndQuery : "/" + url.TrimStart('/');
			return server.TrimEnd('/') + rest;
		}

		async Task Fetch(string target, byte[] postData, Hashtable headers, int cacheVersion)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (DictionaryEntry h in headers)
					{
						string key = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
						if (req.Content != null && key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.Content.Headers.Remove(key);
						if (!req.Headers.TryAddWithoutValidation(key, value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(key, value);
					}
				using (HttpResponseMessage resp = await client.SendAsync(req))
				{
					data = await resp.Content.ReadAsByteArrayAsync();
					if (!resp.IsSuccessStatusCode) failure = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					else if (cacheVersion >= 0) lock (Caching.cache) Caching.cache[url] = (cacheVersion, data);
				}
			}
			catch (Exception e) { failure = (e.InnerException ?? e).Message; }
			done = true;
		}

		public bool isDone { get { return done; } }
		/// <summary>
		/// Jumps straight from 0 to 1 when the request ends, unlike the engine, which reports
		/// fractional progress while downloading.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd(); } }
		/// <summary>
		/// Always a blank 8x8 texture, whatever was downloaded, unlike the engine, which decodes
		/// the downloaded image data.
		/// </summary>
		public Texture2D texture { get { return (Texture2D)Resources.Placeholder("", typeof(Texture2D)); } }

		public AssetBundle assetBundle
		{
			get
			{
				try { return new AssetBundle(bytes); }
				catch (Exception e) { Debug.LogError("The asset bundle '" + url + "' can't be loaded: " + e.Message); return null; }
			}
		}

		// Downloads once per url and version; a cached version is done at once.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			(int version, byte[] data) entry;
			lock (Caching.cache)
				if (Caching.cache.TryGetValue(url, out entry) && entry.version == version) return new WWW(entry.data, url);
			return new WWW(url, null, null, version);
		}

		/// <summary>
		/// Does nothing, so a running request carries on, unlike the engine, whose Dispose stops an
		/// unfinished download and frees it.
		/// </summary>
		public void Dispose() { }
	}
}
