// Stand-in for the engine's WWW download: a relative URL is read from the file under WWW.webRoot (where the page the
// game was served from kept it); an http(s) URL is fetched with HttpClient in the background, through WWW.proxy when
// set. isDone turns true when the data is there; a coroutine yielding the WWW waits for that.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWW : IDisposable {
		/// <summary>The folder relative URLs are read from (env WEB_ROOT, else Game/web).</summary>
		public static string webRoot = WorldPaths.Find("WEB_ROOT", "web");
		/// <summary>The HTTP proxy absolute URLs go through (env WWW_PROXY, else the leaderboard stand-in on this machine),
		/// so that no run sends to an address the game names.</summary>
		public static string proxy = Environment.GetEnvironmentVariable("WWW_PROXY") ?? "http://127.0.0.1:8091";

		static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();

		readonly string address;
		readonly Task download;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		byte[] received = new byte[0];
		string failure;
		AudioClip clip;
		MovieTexture movieTexture;
		readonly int startFrame = Time.frameCount;

		public WWW(string url) {
			address = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
				download = Fetch(Client(proxy), url, cancel.Token);
				return;
			}
			string relative = url;
			int query = relative.IndexOfAny(new char[] { '?', '#' });
			if (query >= 0) relative = relative.Substring(0, query);
			string file = Path.Combine(webRoot, Uri.UnescapeDataString(relative));
			if (File.Exists(file)) received = File.ReadAllBytes(file);
			else failure = "404 Not Found";
		}

		static HttpClient Client(string proxyUrl) {
			string key = proxyUrl ?? "";
			lock (clients) {
				HttpClient c;
				if (!clients.TryGetValue(key, out c)) {
					var handler = new HttpClientHandler();
					if (key.Length > 0) { handler.Proxy = new WebProxy(key); handler.UseProxy = true; }
					else handler.UseProxy = false;
					clients[key] = c = new HttpClient(handler);
				}
				return c;
			}
		}

		async Task Fetch(HttpClient client, string url, CancellationToken token) {
			try {
				using (HttpResponseMessage response = await client.GetAsync(url, token).ConfigureAwait(false)) {
					received = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				failure = e.Message;
			}
		}

		/// <summary>Frames here run faster than real time: a download in flight is given once up to 10 s of real time to
		/// end (on loopback it takes milliseconds, within one of the engine's frames). A file read is done from the next frame
		/// on: in the engine a download never ends within the frame it starts.</summary>
		public bool isDone { get { return download == null ? Time.frameCount > startFrame : download.Wait(waits++ == 0 ? 10000 : 0); } }
		int waits;
		/// <summary>Null while loading and after a success; the reason once it failed.</summary>
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? received : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>The text (the engine's older name for it).</summary>
		public string data { get { return text; } }

		string FileName { get { return Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(new Uri(new Uri("http://localhost/"), address).AbsolutePath)); } }
		/// <summary>The download as a sound (ready once the download is done).</summary>
		public AudioClip audioClip { get { return clip ?? (clip = new AudioClip(FileName, this)); } }
		/// <summary>The download as a movie (ready once the download is done).</summary>
		public MovieTexture movie { get { return movieTexture ?? (movieTexture = new MovieTexture(this) { name = FileName }); } }

		/// <summary>Stops the download.</summary>
		public void Dispose() { cancel.Cancel(); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}
}
