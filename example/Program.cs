using System;
using System.IO;
using UnityEngine;

// Placeholder entry point; the host's input loop comes next.
public static class Program
{
	public static void Main(string[] args)
	{
		BootScene.SetPaths(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GirlAndFox"));
		BootScene.BuildGame();
		EngineHost.Run(1f, 1f / 60f);
	}
}
