/*
 * Game data wrapper that forwards GetAudioEvent to the SliderAudioEventListComponent linked by
 * AssignComponentLinks. If the record has none, the shared Empty component answers with empty
 * event names.
 */
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The interface sounds of a slider: one audio event for each thing its puck does.
	/// </summary>
	public class SliderAudioEventListGameData : GameDataObject
	{
		public const string DataTypeID = "c987b1b7-64bb-4fb8-bea0-131945be8b59";

		public SliderAudioEventListGameData() {}

		public static SliderAudioEventListGameData Empty
		{
			get
			{
				// Shared placeholder, built once on first read and prepared by
				// InitEmptyGameDataObject before being returned.
				if (s_empty == null)
				{
					s_empty = new SliderAudioEventListGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public SliderAudioEventListComponent SliderAudioEventListComponent { get; private set; }

		public string GetAudioEvent(SliderEventType eventType) { return SliderAudioEventListComponent.GetAudioEvent(eventType); }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			SliderAudioEventListComponent = GetComponent(typeof(SliderAudioEventListComponent)) as SliderAudioEventListComponent;
			if (SliderAudioEventListComponent == null) SliderAudioEventListComponent = Game.GameData.SliderAudioEventListComponent.Empty;
		}

		private static SliderAudioEventListGameData s_empty = null;
	}
}
