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

		/// <summary>Pixels across the game view (1280 until SetResolution).</summary>
		public static int width { get { return s_width; } }

		/// <summary>Pixels up the game view (720 until SetResolution).</summary>
		public static int height { get { return s_height; } }

		public static bool fullScreen
		{
			get { return s_fullScreen; }
			set { s_fullScreen = value; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			SetResolution(width, height, fullscreen, 0);
		}

		/// <summary>
		/// preferredRefreshRate is ignored here, and width and height change at once. Unity applies
		/// the new mode at the end of the frame and passes the refresh rate to the display.
		/// </summary>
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
			// The refresh rate is always 60 here, while Unity reports the display's real rate.
			get { return Make(s_width, s_height); }
		}

		/// <summary>Some common 16:9 and 4:3 sizes, and the current size, smallest first.</summary>
		public static Resolution[] resolutions
		{
			get
			{
				// A fixed list plus the current size; Unity lists the modes the monitor actually
				// supports.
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
			lockCursor = false;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public enum AnisotropicFiltering
	{
		Disable,
		Enable,
		ForceEnable
	}

	public static class QualitySettings
	{
		static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int s_level = 3;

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

		public static int vSyncCount { get; set; } = 1;
		public static int pixelLightCount { get; set; } = 2;
		public static int masterTextureLimit { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
	}

	public static class SystemInfo
	{
		static string s_uniqueId;

		public static string deviceModel { get { return "PC"; } }

		/// <summary>A stable 40-hex-digit string derived from the machine name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_uniqueId == null)
				{
					// Unity's identifier comes from the device's hardware, not from a hash of the
					// machine name.
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes("UnityEngine.SystemInfo:" + Environment.MachineName));
					StringBuilder sb = new StringBuilder(hash.Length * 2);
					foreach (byte b in hash)
						sb.Append(b.ToString("x2"));
					s_uniqueId = sb.ToString();
				}
				return s_uniqueId;
			}
		}
		public static int graphicsShaderLevel { get { return 30; } }
	}

	public static class Profiler
	{

		/// <summary>Bytes the garbage collector currently holds (GC.GetTotalMemory), capped to uint.</summary>
		public static uint GetTotalAllocatedMemory()
		{
			// Counts only the managed heap, while Unity's counter reports memory held by its
			// native allocators.
			return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
		}
	}
}
