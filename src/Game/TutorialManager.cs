using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Shows each tutorial once, the first time its moment of play comes.
	/// </summary>
	public class TutorialManager : SingletonBehavior<TutorialManager>
	{
		public OnyxEvent<TutorialEventType> OnTutorialTriggered = new OnyxEvent<TutorialEventType>();

		/// <summary>
		/// When set, no tutorials are shown.
		/// </summary>
		public bool TutorialsDisabled;

		private readonly bool[] m_shown = new bool[(int)TutorialEventType.Count];

		/// <summary>
		/// Triggers the tutorials of the event when a tutorial manager is present.
		/// </summary>
		public static void STriggerTutorialsOfType(TutorialEventType eventType)
		{
			if (Instance != null)
			{
				Instance.TriggerTutorialsOfType(eventType);
			}
		}

		public void TriggerTutorialsOfType(TutorialEventType eventType)
		{
			if (TutorialsDisabled || m_shown[(int)eventType])
			{
				return;
			}
			m_shown[(int)eventType] = true;
			OnTutorialTriggered.Trigger(eventType);
		}
	}
}
