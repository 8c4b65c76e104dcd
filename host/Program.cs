/*
 * Command-line entry point. It builds MainScene, optionally opens character creation, prints the
 * build log, runs the frames, then prints each character and the frame count.
 */
using System;

namespace Host
{
	public static class Program
	{
		private const int DefaultFrames = 60;

		public static int Main(string[] args)
		{
			int frames = DefaultFrames;
			// "--ui" may appear anywhere. The first other argument is the frame count, so "90
			// --ui" runs 90 frames, and any further arguments are ignored.
			bool openUI = Array.IndexOf(args, "--ui") >= 0;
			string[] numbers = Array.FindAll(args, arg => arg != "--ui");
			// A count that is not an integer prints the usage line and exits with 2 before
			// anything is built.
			if (numbers.Length > 0 && !int.TryParse(numbers[0], out frames))
			{
				Console.Error.WriteLine("usage: Host [frames] [--ui]");
				return 2;
			}
			MainScene scene = MainScene.Build();
			if (openUI)
			{
				scene.OpenCharacterCreation();
			}
			foreach (string line in scene.Started)
			{
				Console.WriteLine("started: " + line);
			}
			scene.Run(frames);
			foreach (string line in scene.DescribeCharacters())
			{
				Console.WriteLine(line);
			}
			Console.WriteLine("frames run: " + scene.FramesRun);
			return 0;
		}
	}
}
