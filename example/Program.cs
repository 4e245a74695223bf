using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: dotnet run --project example -- [se] [se2]. Each line of standard input is a frame: the
/// names of the keys held in it, and a number to repeat it that many times.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		ExampleScene scene = ExampleScene.Build(args.Length > 0 ? args[0] : "Poison", args.Length > 1 ? args[1] : "Stun");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			int frames = 1;
			List<KeyCode> keys = new List<KeyCode>();
			foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			{
				if (int.TryParse(word, out int count))
					frames = count;
				else if (Enum.TryParse(word, out KeyCode key))
					keys.Add(key);
				else
					Console.WriteLine("not a key: " + word);
			}
			scene.Run(frames, keys.ToArray());
			Console.WriteLine(scene.State());
		}
	}
}
