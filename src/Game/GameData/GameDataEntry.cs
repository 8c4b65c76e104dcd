using System;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A data object found by a debugging tool: its kind, its ID and the object, when loaded.
	/// </summary>
	public class GameDataEntry
	{
		public GameDataEntry(DataObjectType dataObjectType, Guid id, DataObject dataObject)
		{
			DataObjectType = dataObjectType;
			ID = id;
			DataObject = dataObject;
		}

		public DataObjectType DataObjectType { get; private set; }
		public Guid ID { get; private set; }
		public DataObject DataObject { get; private set; }
	}
}
