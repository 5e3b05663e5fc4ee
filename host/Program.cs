// The console start: starts the game, runs frames at 30 a second and reads typed commands, one a line.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	const float frameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		string prefsPath = args.Length > 0 ? args[0] : Path.Combine(Environment.CurrentDirectory, "playerprefs.json");
		EngineLoop.logSink = Console.WriteLine;
		GameHost.Start(prefsPath);

		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				commands.Add(line);
		});
		reader.IsBackground = true;
		reader.Start();

		Stopwatch clock = Stopwatch.StartNew();
		while (!EngineLoop.quitRequested)
		{
			string command;
			if (commands.TryTake(out command))
			{
				if (!Execute(command.Trim()))
					break;
				continue;
			}
			EngineLoop.Frame(frameTime);
			int wait = (int)(frameTime * 1000 - clock.ElapsedMilliseconds);
			if (wait > 0)
				Thread.Sleep(wait);
			clock.Restart();
		}
		return 0;
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	// Runs one typed command; false ends the program.
	static bool Execute(string command)
	{
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		try
		{
			switch (words[0])
			{
				case "click":
					string path = command.Substring(command.IndexOf(' ') + 1).Trim();
					if (!GameHost.Click(path))
						Console.WriteLine("no object " + path);
					EngineLoop.Frame(frameTime);
					break;
				case "key":
					EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					EngineLoop.Frame(frameTime);
					break;
				case "touch":
					Vector2 point = new Vector2(Number(words[1]), Number(words[2]));
					EngineLoop.Touch(point, TouchPhase.Began);
					EngineLoop.Frame(frameTime);
					EngineLoop.Touch(point, TouchPhase.Ended);
					EngineLoop.Frame(frameTime);
					break;
				case "swipe":
					Vector2 from = new Vector2(Number(words[1]), Number(words[2]));
					Vector2 to = new Vector2(Number(words[3]), Number(words[4]));
					EngineLoop.Touch(from, TouchPhase.Began);
					EngineLoop.Frame(frameTime);
					for (int i = 1; i <= 4; i++)
					{
						EngineLoop.Touch(Vector2.Lerp(from, to, i / 4f), TouchPhase.Moved);
						EngineLoop.Frame(frameTime);
					}
					EngineLoop.Touch(to, TouchPhase.Ended);
					EngineLoop.Frame(frameTime);
					break;
				case "wait":
					EngineLoop.Run(Number(words[1]), frameTime);
					break;
				case "state":
					Console.WriteLine(GameHost.State());
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("commands: click <path>, key <KeyCode>, touch <x> <y>, swipe <x1> <y1> <x2> <y2>, wait <seconds>, state, quit");
					break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("command failed: " + e.Message);
		}
		return true;
	}
}
