using System;
using System.IO;
using UnityEngine;

// The start: the GM object, the "menu" scene, then typed commands from standard input.
public static class Program
{
	public static void Main()
	{
		string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".numberpuzzle");
		Directory.CreateDirectory(folder);
		Scenes.Start(Path.Combine(folder, "playerprefs.txt"));
		Player.Frame();
		Player.Run(Console.In);
	}
}
