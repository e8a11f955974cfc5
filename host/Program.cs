// The start: registers the scenes and prefabs, loads the main menu, then plays the player's actions from standard
// input, one a line, printing the screen after each.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.register();
		EngineHost.Start();
		EngineHost.Run(3f, Player.step);
		Console.Write(Player.screen());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try
			{
				if (!Player.perform(line))
				{
					break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + (e.InnerException ?? e).Message);
			}
			Console.Write(Player.screen());
		}
	}
}
