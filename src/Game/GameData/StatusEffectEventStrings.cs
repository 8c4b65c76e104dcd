using System;

namespace Game.GameData
{
	/// <summary>
	/// How a status effect event is described: FormatString takes the triggered effects as {0},
	/// StandaloneString names the event on its own. Both are Gui string IDs, -1 for none.
	/// </summary>
	[Serializable]
	public class StatusEffectEventStrings
	{
		public StatusEffectEventType EventType { get; private set; }
		public int FormatString { get; private set; } = -1;
		public int StandaloneString { get; private set; } = -1;
	}
}
