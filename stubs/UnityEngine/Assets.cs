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

		/// <summary>Drops the bundle (and, with unloadAllLoadedObjects, what was loaded from it: nothing here).</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			// Unity frees the bundle's loaded data here; this stub only clears mainAsset, a
			// property Unity gives no setter.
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

		/// <summary>The file is read in the constructor: always true.</summary>
		public bool isDone { get { return true; } }

		/// <summary>Null on success, else why it failed.</summary>
		public string error { get { return m_error; } }

		/// <summary>Bundles cannot be read here: null.</summary>
		public AssetBundle assetBundle { get { return null; } }

		public void Dispose()
		{
		}
	}
}
