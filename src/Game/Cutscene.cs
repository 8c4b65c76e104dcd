using Onyx;

namespace Game
{
	/// <summary>
	/// A scripted scene that takes over the characters; while one plays, regeneration and the
	/// party's own control stop.
	/// </summary>
	public class Cutscene : OnyxBehavior
	{
		private static int s_activeCount;

		public static bool CutsceneActive
		{
			get { return s_activeCount > 0; }
		}

		public bool IsPlaying { get; private set; }

		public void Play()
		{
			if (!IsPlaying)
			{
				IsPlaying = true;
				s_activeCount++;
			}
		}

		public void Stop()
		{
			if (IsPlaying)
			{
				IsPlaying = false;
				s_activeCount--;
			}
		}

		protected override void OnyxDestroy()
		{
			Stop();
			base.OnyxDestroy();
		}
	}
}
