// Stand-in for the Unity engine (UnityEngine): asset bundles and WWW. There are no bundles and no network:
// a WWW reads a local file (file:// url or plain path) at once; anything else fails with an error.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		/// <summary>The bundle's main asset (none here).</summary>
		public Object mainAsset { get; set; }

		public bool Contains(string name) { return false; }

		/// <summary>No assets are in a stand-in bundle: null.</summary>
		public Object Load(string name) { return null; }

		public Object Load(string name, Type type) { return null; }

		public Object[] LoadAll() { return new Object[0]; }

		public Object[] LoadAll(Type type) { return new Object[0]; }

		/// <summary>Drops the bundle (and, with unloadAllLoadedObjects, what was loaded from it: nothing here).</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			mainAsset = null;
		}
	}

	public sealed class WWW : IDisposable
	{
		readonly string m_url;
		readonly byte[] m_bytes;
		readonly string m_error;

		/// <summary>Reads a file:// url or a plain path at once; http(s) and other schemes fail with an error.</summary>
		public WWW(string url)
		{
			m_url = url;
			string path;
			m_error = Resolve(url, out path);
			if (m_error != null)
				return;
			try
			{
				m_bytes = File.ReadAllBytes(path);
			}
			catch (FileNotFoundException)
			{
				m_error = "Couldn't open file " + path;
			}
			catch (DirectoryNotFoundException)
			{
				m_error = "Couldn't open file " + path;
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
		}

		/// <summary>The form data is ignored; as WWW(url).</summary>
		public WWW(string url, byte[] postData) : this(url)
		{
		}

		static string Resolve(string url, out string path)
		{
			path = null;
			if (string.IsNullOrEmpty(url))
				return "Empty URL";
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				string rest = url.Substring(5);
				try
				{
					Uri uri;
					if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
					{
						path = uri.LocalPath;
						return null;
					}
				}
				catch (UriFormatException)
				{
				}
				while (rest.StartsWith("//", StringComparison.Ordinal))
					rest = rest.Substring(1);
				path = Uri.UnescapeDataString(rest);
				return null;
			}
			int scheme = url.IndexOf("://", StringComparison.Ordinal);
			if (scheme > 0)
				return "No network in the stand-in engine: cannot fetch " + url;
			path = url;
			return null;
		}

		public string url { get { return m_url; } }

		/// <summary>True at once: the request is done when the constructor returns.</summary>
		public bool isDone { get { return true; } }

		public float progress { get { return 1f; } }
		public float uploadProgress { get { return 1f; } }

		/// <summary>Null on success, else why it failed.</summary>
		public string error { get { return m_error; } }

		/// <summary>The bytes read (empty on failure).</summary>
		public byte[] bytes { get { return m_bytes != null ? (byte[])m_bytes.Clone() : new byte[0]; } }

		public int size { get { return m_bytes != null ? m_bytes.Length : 0; } }

		/// <summary>The bytes as UTF-8 text (a byte-order mark dropped); empty on failure.</summary>
		public string text
		{
			get
			{
				if (m_bytes == null)
					return "";
				int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
			}
		}

		/// <summary>Bundles cannot be read here: null.</summary>
		public AssetBundle assetBundle { get { return null; } }

		/// <summary>No image decoder: null.</summary>
		public Texture2D texture { get { return null; } }

		/// <summary>No sound decoder: null.</summary>
		public AudioClip audioClip { get { return null; } }

		public void Dispose()
		{
		}

		public static string EscapeURL(string s)
		{
			return s == null ? null : Uri.EscapeDataString(s);
		}

		public static string UnEscapeURL(string s)
		{
			return s == null ? null : Uri.UnescapeDataString(s);
		}

		/// <summary>There is no cache: as new WWW(url).</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}
	}
}
