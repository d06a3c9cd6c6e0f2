// The engine host's part, as a player runs the game: builds the scene, runs the frame loop in real
// time and carries out the player's commands from standard input, one a line:
//   tap NAME | call NAME METHOD [ARG] | type NAME TEXT | scroll NAME POSITION | wait SECONDS | screen | quit
// NAME is a GameObject's name or the end of its path ("Parent/Child"); quote it when it has spaces.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
	const float frameSeconds = 1f / 30f;

	public static int Main(string[] args)
	{
		using GameServer.Server server = SceneBuilder.StartServerUnlessGiven();
		SceneBuilder.Build();

		var commands = new BlockingCollection<string>();
		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.CompleteAdding();
		}) { IsBackground = true };
		reader.Start();

		var clock = Stopwatch.StartNew();
		double resumeAt = 0;
		while (true)
		{
			double frameStart = clock.Elapsed.TotalSeconds;
			EngineLoop.Tick(frameSeconds);
			while (clock.Elapsed.TotalSeconds >= resumeAt && commands.TryTake(out string line))
			{
				List<string> words = Split(line);
				if (words.Count == 0) continue;
				if (words[0] == "quit") return 0;
				if (words[0] == "wait") { resumeAt = clock.Elapsed.TotalSeconds + Number(words, 1); continue; }
				Run(words);
			}
			if (commands.IsCompleted && clock.Elapsed.TotalSeconds >= resumeAt) return 0;
			int rest = (int)((frameStart + frameSeconds - clock.Elapsed.TotalSeconds) * 1000);
			if (rest > 0) Thread.Sleep(rest);
		}
	}

	/// <summary>
	/// Carries out one command; a mistake is reported and the game goes on.
	/// </summary>
	static void Run(List<string> words)
	{
		try
		{
			switch (words[0])
			{
				case "tap": SceneInput.Tap(words[1]); break;
				case "call":
					object result = SceneInput.Call(words[1], words[2], words.Count > 3 ? words[3] : null);
					if (result != null) Console.WriteLine("=> " + result);
					break;
				case "type": SceneInput.Type(words[1], words.Count > 2 ? string.Join(" ", words.GetRange(2, words.Count - 2)) : string.Empty); break;
				case "scroll": SceneInput.Scroll(words[1], Number(words, 2)); break;
				case "screen": Console.WriteLine("--- screen ---\n" + SceneInput.ScreenText() + "--------------"); break;
				default: Console.WriteLine("Unknown command: " + words[0]); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("Command failed: " + (e.InnerException ?? e).Message);
		}
	}

	static float Number(List<string> words, int index)
	{
		return float.Parse(words[index], CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Splits a command line into words; double quotes keep spaces inside one word.
	/// </summary>
	static List<string> Split(string line)
	{
		var words = new List<string>();
		var word = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char c in line)
		{
			if (c == '"') { quoted = !quoted; any = true; }
			else if (char.IsWhiteSpace(c) && !quoted)
			{
				if (any) words.Add(word.ToString());
				word.Clear();
				any = false;
			}
			else { word.Append(c); any = true; }
		}
		if (any) words.Add(word.ToString());
		return words;
	}
}
