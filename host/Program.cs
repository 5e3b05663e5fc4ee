// The console start: starts the game, runs frames at 30 a second and reads typed commands, one a line.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	const float frameTime = GameHost.frameTime;

	public static int Main(string[] args)
	{
		// The first argument, when given, is the PlayerPrefs file; otherwise playerprefs.json in
		// the working directory is used.
		string prefsPath = args.Length > 0 ? args[0] : Path.Combine(Environment.CurrentDirectory, "playerprefs.json");
		EngineLoop.logSink = Console.WriteLine;
		GameHost.Start(prefsPath);

		BlockingCollection<string> commands = new BlockingCollection<string>();
		// Console.ReadLine blocks, so reading runs on its own thread and passes lines to the frame
		// loop through the BlockingCollection. As a background thread, it does not keep the
		// process alive once Main returns.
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
			// A waiting command runs before the next frame, and the loop then takes the next
			// command at once, with no sleep.
			if (commands.TryTake(out command))
			{
				if (!Execute(command.Trim()))
					break;
				continue;
			}
			EngineLoop.Frame(frameTime);
			// Sleeps only for what is left of the 1/30 s frame: a frame that took 20 ms gives
			// (int)(33.3 - 20) = 13 ms, and a frame over budget gets no sleep. Time spent on
			// commands counts against the next frame, because the clock restarts only here.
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
					// The path is everything after the first space, so a path containing spaces,
					// such as Main Camera, stays whole.
					string path = command.Substring(command.IndexOf(' ') + 1).Trim();
					if (!GameHost.Click(path))
						Console.WriteLine("no object " + path);
					EngineLoop.Frame(frameTime);
					break;
				case "key":
					EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					EngineLoop.Frame(frameTime);
					break;
				case "type":
					// The text is everything after the path, so "type
					// VictoryScreen/messagePanel/input hello there" submits "hello there".
					if (!GameHost.Type(words[1], command.Substring(command.IndexOf(words[1]) + words[1].Length).Trim()))
						Console.WriteLine("no input " + words[1]);
					EngineLoop.Frame(frameTime);
					break;
				case "slide":
					if (!GameHost.Slide(words[1], Number(words[2])))
						Console.WriteLine("no slider " + words[1]);
					EngineLoop.Frame(frameTime);
					break;
				case "text":
					string[] texts = GameHost.Texts(words[1]);
					Console.WriteLine(texts == null ? "no object " + words[1] : string.Join("\n", texts));
					break;
				case "touch":
					GameHost.Touch(new Vector2(Number(words[1]), Number(words[2])), words.Length > 3 ? Number(words[3]) : 0f);
					break;
				case "swipe":
					// Fingers are separated by '+', and each is a list of x y pairs: "swipe 0 0
					// 100 0 + 50 50 50 150" moves two fingers along one stretch each.
					GameHost.Swipe(command.Substring(command.IndexOf(' ') + 1).Split('+').Select(finger => finger.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Number).Chunk(2).Select(xy => new Vector2(xy[0], xy[1])).ToArray()).ToArray());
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
					Console.WriteLine("commands: click <path>, type <path> <text>, slide <path> <value>, text <path>, key <KeyCode>, touch <x> <y> [seconds], swipe <x1> <y1> <x2> <y2> [...] [+ <x1> <y1> ...], wait <seconds>, state, quit");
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
