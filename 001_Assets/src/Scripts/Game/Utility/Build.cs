/*
 * Static build flags. Steam and demo modes are read from debug console variables on every access,
 * while final, preview and standalone are fixed constants.
 */
using UnityEngine;

namespace MIVIRO
{
	public class Build
	{
		public static bool SteamPowered
		{
			get
			{
				DebugConsole debugConsole = Game.Acquire<DebugConsole>();
				if( debugConsole != null )
				{
					Variable var;
					// True only when a debug console exists and its steam variable holds an
					// integer above zero. A missing console or variable means false.
					if( debugConsole.GetConsoleVariable("steam",out var) &&
					   var.Integer > 0 )
					{
						return true;
					}
				}
				return false;
			}
		}
		
		public static bool DemoBuild
		{
			get
			{
				// Block for BELVONIA testing purposes
				if( BELVONIATestingSettings.ForceDemoMode() )
				{
					return true;
				}
				
				// This only gets set in console in MonoDevelop, so it works for testing
				DebugConsole debugConsole = Game.Acquire<DebugConsole>();
				if( debugConsole != null )
				{
					Variable var;
					if( debugConsole.GetConsoleVariable("demomode",out var) &&
					   var.Integer > 0 )
					{
						return true;
					}
				}
				return false;
			}
		}

		public static bool FinalBuild
		{
            get { return true; }
		}

		public static bool PreviewBuild
		{
            get { return false; }
		}

		public static bool StandaloneBuild
		{
            get { return false; }
		}
	}
}
