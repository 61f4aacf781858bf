// Stand-in for Unity's assets: Resources (text files from the game's Resources folders; prefabs, sprites and
// sounds are blank placeholders, as the art is not in the tree), AssetBundle (every bundle opens as a blank
// placeholder, but those a test names missing), TextAsset, Sprite, Texture2D, AudioClip and WWW (its HTTP request is made at once, with
// HttpClient, and it is done when constructed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] bytes_;
		public TextAsset() : this(new byte[0]) { }
		public TextAsset(byte[] bytes) { bytes_ = bytes; }
		public string text { get { return Encoding.UTF8.GetString(bytes_); } }
		public byte[] bytes { get { return bytes_; } }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; } = new Texture2D(1, 1);
		/// <summary>
		/// The rect passed to Create is ignored here, so rect always spans the whole texture, while
		/// Unity's rect is the one given to Create; pivot is also kept exactly as passed, while
		/// Unity's Sprite.pivot reports it in pixels.
		/// </summary>
		public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
		public Vector2 pivot { get; set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, pivot = pivot, name = texture == null ? string.Empty : texture.name };
		}
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Always 0 in this stub, while Unity gives the clip's length in seconds.
		/// </summary>
		public float length { get { return 0f; } }
	}

	public class Font : Object { }

	public class Material : Object { }

	public sealed class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> cache_ = new Dictionary<string, Object>();
		private static List<string> folders_;

		/// <summary>The checkout's root: the folder holding src/ and Assembly-CSharp.csproj above the running program.</summary>
		public static string ProjectRoot
		{
			get
			{
				foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
				{
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					{
						if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return d.FullName;
					}
				}
				return Environment.CurrentDirectory;
			}
		}

		private static IEnumerable<string> Folders()
		{
			if (folders_ == null)
			{
				string src = Path.Combine(ProjectRoot, "src");
				folders_ = Directory.Exists(src)
					? Directory.GetDirectories(src, "Resources", SearchOption.AllDirectories).OrderBy(d => d, StringComparer.Ordinal).ToList()
					: new List<string>();
			}
			return folders_;
		}

		/// <summary>The text file for a resource path: any extension but a script's.</summary>
		public static string FindFile(string path)
		{
			foreach (string folder in Folders())
			{
				string dir = Path.GetDirectoryName(Path.Combine(folder, path));
				if (!Directory.Exists(dir)) continue;
				string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*")
					.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".cs") && !f.EndsWith(".meta"));
				if (file != null) return file;
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			if (cache_.TryGetValue(key, out Object found)) return found;
			string file = FindFile(path);
			Object asset;
			// Unity returns null for a path with no asset. Here a file under any Resources folder
			// is read as a TextAsset for Object or TextAsset loads, whatever its extension, so an
			// image comes back as raw bytes. With no file, Object or GameObject gives a blank
			// placeholder prefab, a component type gives that prefab's GetComponent, TextAsset
			// gives null, and any other type gives a new blank instance.
			if (file != null && (type == typeof(Object) || type == typeof(TextAsset))) asset = new TextAsset(File.ReadAllBytes(file));
			else if (type == typeof(Object) || type == typeof(GameObject)) asset = Host.CreatePrefab(Path.GetFileName(path));
			else if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
			else if (type == typeof(TextAsset)) return null;
			else asset = (Object)Activator.CreateInstance(type);
			asset.name = Path.GetFileName(path);
			cache_[key] = asset;
			return asset;
		}

		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load(path, typeof(T)) }; }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		public static void UnloadAsset(Object asset) { }

		internal static void ClearCache()
		{
			cache_.Clear();
			folders_ = null;
		}
	}

	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>The bundles hold art, which is not in the tree: each opens as a blank bundle whose assets are blank
	/// objects named as asked (a sliced sprite has the one slice &lt;name&gt;_0).</summary>
	public class AssetBundle : Object
	{
		/// <summary>Bundles a test takes off the device: a path holding one of these opens no bundle.</summary>
		public static readonly HashSet<string> Missing = new HashSet<string>();

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			if (Missing.Any(part => path.Replace('\\', '/').Contains(part))) return new AssetBundleCreateRequest();
			return new AssetBundleCreateRequest { assetBundle = new AssetBundle { name = Path.GetFileName(path) } };
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			Object asset = typeof(T) == typeof(GameObject) ? Host.CreatePrefab(name) : (Object)Activator.CreateInstance(typeof(T));
			asset.name = name;
			return (T)asset;
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest { asset = LoadAsset<T>(name) }; }

		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object { return new[] { LoadAsset<T>(name + "_0") }; }

		/// <summary>
		/// Does nothing, so objects loaded from the bundle survive Unload(true), which in Unity
		/// destroys them.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public sealed class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> fields_ = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields_.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public byte[] data { get { return new FormUrlEncodedContent(fields_).ReadAsByteArrayAsync().Result; } }
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient client_ = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public string url { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public override bool keepWaiting { get { return false; } }

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				string type = headers != null && headers.TryGetValue("Content-Type", out string t) ? t : "application/x-www-form-urlencoded";
				request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
			}
			if (headers != null)
			{
				foreach (var h in headers.Where(h => h.Key != "Content-Type")) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			try
			{
				HttpResponseMessage response = client_.Send(request);
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				foreach (var h in response.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		/// <summary>
		/// Uri.EscapeDataString writes a space as %20, and UnEscapeURL leaves '+' as it is, while
		/// Unity's WWW escaping uses '+' for a space in both directions.
		/// </summary>
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }

		public void Dispose() { }
	}
}
