/*
 * Holds one visual effect entry of a status effect, read by Parse from a JSON object whose enum
 * fields are stored as member names.
 */
using System;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One visual effect of a status effect: what fires, at which moment and where on the target.
	/// </summary>
	public class StatusEffectVisualEffect : GameDataStructure
	{
		public StatusEffectVisualEffectEvent Event { get; private set; }
		public EffectAttachType AttachPoint { get; private set; }
		public EffectAttachMode AttachMode { get; private set; }
		public EffectMeshType MeshType { get; private set; }
		public string VisualEffect { get; private set; }
		public bool Loop { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Event"))
					{
						// Enum.Parse takes the name as written and is case-sensitive. A name that
						// is not a member throws, and so does a JSON null, because ReadAsString
						// then returns null.
						Event = (StatusEffectVisualEffectEvent)Enum.Parse(typeof(StatusEffectVisualEffectEvent), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("AttachPoint"))
					{
						AttachPoint = (EffectAttachType)Enum.Parse(typeof(EffectAttachType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("AttachMode"))
					{
						AttachMode = (EffectAttachMode)Enum.Parse(typeof(EffectAttachMode), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("MeshType"))
					{
						MeshType = (EffectMeshType)Enum.Parse(typeof(EffectMeshType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("VisualEffect"))
					{
						// Kept as the raw string, which is null when the JSON value is null.
						VisualEffect = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("Loop"))
					{
						// ReadAsBoolean yields null for a JSON null, and that null becomes false.
						Loop = jsonReader.ReadAsBoolean() ?? false;
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// Returns at the first EndObject the loop meets.
					return;
				}
			}
		}
	}
}
