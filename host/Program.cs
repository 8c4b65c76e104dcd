using System;

namespace Host
{
	public static class Program
	{
		private const int DefaultFrames = 60;

		public static int Main(string[] args)
		{
			int frames = DefaultFrames;
			if (args.Length > 0 && !int.TryParse(args[0], out frames))
			{
				Console.Error.WriteLine("usage: Host [frames]");
				return 2;
			}
			MainScene scene = MainScene.Build();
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
