using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// dotnet run --project start [-- "tap X Y" "swipe X1 Y1 X2 Y2" "key NAME" "wait SECONDS" ...]
/// Device input comes from the arguments, or from standard input when it is redirected; without any
/// the game runs for three seconds. At the end the application quits, so the game saves.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		List<string> input = args.ToList();
		if(input.Count == 0 && Console.IsInputRedirected)
		{
			string line;
			while((line = Console.In.ReadLine()) != null) input.Add(line);
		}
		if(input.Count == 0) input.Add("wait 3");

		GameServer.Start();
		GameStart.BootToPlayScene();
		foreach(string line in input) GameStart.Command(line);
		EngineHost.Quit();
		GameServer.Stop();

		Console.WriteLine(GameStart.Status());
		return 0;
	}
}
