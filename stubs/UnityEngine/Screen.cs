// Stand-in for the Unity engine (UnityEngine): the screen, quality settings, system information and
// the profiler's memory counters. There is no window: these hold what the game sets and reads.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public struct Resolution
	{
		int m_width;
		int m_height;
		int m_refreshRate;

		public int width { get { return m_width; } set { m_width = value; } }
		public int height { get { return m_height; } set { m_height = value; } }
		public int refreshRate { get { return m_refreshRate; } set { m_refreshRate = value; } }

		public override string ToString()
		{
			return m_width + " x " + m_height + " @ " + m_refreshRate + "Hz";
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int s_width = 1280;
		static int s_height = 720;
		static bool s_fullScreen;
		static bool s_showCursor = true;

		/// <summary>Pixels across the game view (1280 until SetResolution).</summary>
		public static int width { get { return s_width; } }

		/// <summary>Pixels up the game view (720 until SetResolution).</summary>
		public static int height { get { return s_height; } }

		public static float dpi { get { return 96f; } }

		public static bool fullScreen
		{
			get { return s_fullScreen; }
			set { s_fullScreen = value; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			SetResolution(width, height, fullscreen, 0);
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			if (width > 0)
				s_width = width;
			if (height > 0)
				s_height = height;
			s_fullScreen = fullscreen;
		}

		/// <summary>The current size at 60 Hz.</summary>
		public static Resolution currentResolution
		{
			get { return Make(s_width, s_height); }
		}

		/// <summary>Some common 16:9 and 4:3 sizes, and the current size, smallest first.</summary>
		public static Resolution[] resolutions
		{
			get
			{
				int[,] common = { { 640, 480 }, { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 960 }, { 1366, 768 }, { 1600, 900 }, { 1600, 1200 }, { 1920, 1080 } };
				List<Resolution> list = new List<Resolution>();
				bool hasCurrent = false;
				for (int i = 0; i < common.GetLength(0); i++)
				{
					list.Add(Make(common[i, 0], common[i, 1]));
					if (common[i, 0] == s_width && common[i, 1] == s_height)
						hasCurrent = true;
				}
				if (!hasCurrent)
					list.Add(Make(s_width, s_height));
				list.Sort(delegate(Resolution a, Resolution b)
				{
					int c = a.width.CompareTo(b.width);
					return c != 0 ? c : a.height.CompareTo(b.height);
				});
				return list.ToArray();
			}
		}

		static Resolution Make(int w, int h)
		{
			Resolution r = new Resolution();
			r.width = w;
			r.height = h;
			r.refreshRate = 60;
			return r;
		}

		public static bool lockCursor { get; set; }

		public static bool showCursor
		{
			get { return s_showCursor; }
			set { s_showCursor = value; }
		}

		/// <summary>SleepTimeout.SystemSetting until set.</summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;

		/// <summary>Back to 1280×720 windowed, cursor shown and unlocked (for hosts and tests).</summary>
		internal static void ResetState()
		{
			s_width = 1280;
			s_height = 720;
			s_fullScreen = false;
			s_showCursor = true;
			lockCursor = false;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static class QualitySettings
	{
		static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int s_level = 3;

		/// <summary>The six quality levels, lowest first.</summary>
		public static string[] names { get { return (string[])s_names.Clone(); } }

		/// <summary>3 ("Good") until set.</summary>
		public static int GetQualityLevel()
		{
			return s_level;
		}

		public static void SetQualityLevel(int index)
		{
			SetQualityLevel(index, true);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_level = Math.Min(Math.Max(index, 0), s_names.Length - 1);
		}

		public static void IncreaseLevel()
		{
			IncreaseLevel(false);
		}

		public static void IncreaseLevel(bool applyExpensiveChanges)
		{
			SetQualityLevel(s_level + 1, applyExpensiveChanges);
		}

		public static void DecreaseLevel()
		{
			DecreaseLevel(false);
		}

		public static void DecreaseLevel(bool applyExpensiveChanges)
		{
			SetQualityLevel(s_level - 1, applyExpensiveChanges);
		}

		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
		public static int pixelLightCount { get; set; } = 2;
		public static float shadowDistance { get; set; } = 150f;
		public static int shadowCascades { get; set; } = 1;
		public static int masterTextureLimit { get; set; }
		public static float lodBias { get; set; } = 1f;
		public static int maximumLODLevel { get; set; }
		public static int maxQueuedFrames { get; set; } = -1;
		public static bool softVegetation { get; set; } = true;
	}

	public static class SystemInfo
	{
		static string s_uniqueId;

		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }

		/// <summary>A stable 40-hex-digit string derived from the machine name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_uniqueId == null)
				{
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes("UnityEngine.SystemInfo:" + Environment.MachineName));
					StringBuilder sb = new StringBuilder(hash.Length * 2);
					foreach (byte b in hash)
						sb.Append(b.ToString("x2"));
					s_uniqueId = sb.ToString();
				}
				return s_uniqueId;
			}
		}

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }

		/// <summary>Megabytes of memory the runtime can use.</summary>
		public static int systemMemorySize
		{
			get { return (int)Math.Min(int.MaxValue, GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024L * 1024L)); }
		}

		public static string graphicsDeviceName { get { return "Stand-in graphics device"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static string graphicsDeviceVersion { get { return "Stand-in 1.0"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static bool graphicsMultiThreaded { get { return false; } }
		public static bool supportsShadows { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supports3DTextures { get { return true; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsInstancing { get { return false; } }
		public static bool supportsVertexPrograms { get { return true; } }
		public static int supportedRenderTargetCount { get { return 4; } }
		public static int maxTextureSize { get { return 8192; } }

		public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
		{
			return true;
		}
	}

	public static class Profiler
	{
		public static bool enabled { get; set; }
		public static string logFile { get; set; }

		/// <summary>Bytes the garbage collector currently holds (GC.GetTotalMemory), capped to uint.</summary>
		public static uint GetTotalAllocatedMemory()
		{
			return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
		}

		public static uint GetTotalReservedMemory()
		{
			return (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().HeapSizeBytes);
		}

		public static uint GetTotalUnusedReservedMemory()
		{
			return GetTotalReservedMemory() - Math.Min(GetTotalReservedMemory(), GetTotalAllocatedMemory());
		}

		public static uint GetMonoHeapSize() { return GetTotalReservedMemory(); }
		public static uint GetMonoUsedSize() { return GetTotalAllocatedMemory(); }

		public static int GetRuntimeMemorySize(Object o) { return 0; }

		public static void BeginSample(string name) { }
		public static void BeginSample(string name, Object targetObject) { }
		public static void EndSample() { }
		public static void AddFramesFromFile(string file) { }
	}
}
