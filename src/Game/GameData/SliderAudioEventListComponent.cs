/*
 * Holds four slider audio event names, empty strings until set, and picks one by SliderEventType;
 * Empty shares one instance.
 */
using Onyx;

namespace Game.GameData
{
	public class SliderAudioEventListComponent : GameDataComponent
	{
		public static SliderAudioEventListComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SliderAudioEventListComponent();
				}
				return s_empty;
			}
		}

		public string IncrementEvent { get; private set; } = string.Empty;
		public string DecrementEvent { get; private set; } = string.Empty;
		public string IncrementDragEvent { get; private set; } = string.Empty;
		public string DecrementDragEvent { get; private set; } = string.Empty;

		public string GetAudioEvent(SliderEventType eventType)
		{
			switch (eventType)
			{
				case SliderEventType.Increment:
					return IncrementEvent;
				case SliderEventType.Decrement:
					return DecrementEvent;
				case SliderEventType.IncrementDrag:
					return IncrementDragEvent;
				// The default branch serves DecrementDrag and any other value, so an unlisted
				// event type returns DecrementDragEvent.
				default:
					return DecrementDragEvent;
			}
		}

		private static SliderAudioEventListComponent s_empty = null;
	}
}
