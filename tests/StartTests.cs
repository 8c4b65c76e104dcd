/*
 * Runs the program entry point and the scene's frame loop, and checks that frames reach the
 * OnyxBehavior hooks. The first test captures console output from Program.Main. The second adds a
 * probe component that counts its hook calls, runs 30 frames, and reads the stopwatch's private
 * timer.
 */
using System;
using System.IO;
using System.Reflection;
using Host;
using Onyx;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class StartTests
	{
		private class HookProbe : OnyxBehavior
		{
			/// <summary>
			/// Each counter records how many times its hook was called on this probe.
			/// </summary>
			public int Awakes, Enables, Starts, Updates;

			protected override void OnyxAwake() { Awakes++; }

			protected override void OnyxEnable() { Enables++; }

			protected override void OnyxStart() { Starts++; }

			protected override void OnyxUpdate() { Updates++; }
		}

		[Fact]
		public void ProgramRunsTheFramesGiven()
		{
			var output = new StringWriter();
			TextWriter console = Console.Out;
			// Main's output is captured in memory, and the finally block restores the real console
			// even when Main throws.
			Console.SetOut(output);
			try
			{
				Assert.Equal(0, Program.Main(new[] { "30" }));
			}
			finally
			{
				Console.SetOut(console);
			}
			string[] lines = output.ToString().TrimEnd().Split('\n');
			Assert.Contains(lines, l => l.StartsWith("started: OnScreenStopwatch"));
			// The last line of output must report exactly the frame count passed as the argument.
			Assert.Equal("frames run: 30", lines[lines.Length - 1].Trim());
		}

		[Fact]
		public void SceneFramesReachTheOnyxHooks()
		{
			MainScene scene = MainScene.Build();
			HookProbe probe = scene.Stopwatch.gameObject.AddComponent<HookProbe>();
			scene.Run(30);
			// Awake, Enable and Start each run once, and Update runs once per frame.
			Assert.Equal((1, 1, 1, 30), (probe.Awakes, probe.Enables, probe.Starts, probe.Updates));
			// The timer is private, so it is read through reflection. It must equal 30 frames
			// times FrameTime, to 3 decimal places.
			float timer = (float)typeof(OnScreenStopwatch).GetField("m_timer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.Stopwatch);
			Assert.Equal(30 * MainScene.FrameTime, timer, 3);
			Assert.Same(scene.GuiHelper, IMGUIHelper.Instance);
		}
	}
}
