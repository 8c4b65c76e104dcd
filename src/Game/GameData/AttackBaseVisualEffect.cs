/*
 * Reads one attack visual effect from a JSON object. It takes the event, attach object, attach
 * point, attach mode, mesh type, effect name, scale and loop flags, and an animation event ID.
 * Properties absent from the JSON keep their defaults: enums zero, flags false, the ID 0 and
 * VisualEffect null.
 */
using System;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One visual effect of an attack: what fires, at which moment, on which side and where on it.
	/// </summary>
	public class AttackBaseVisualEffect : GameDataStructure
	{
		public AttackVisualEffectEvent Event { get; private set; }
		public EffectAttachObject AttachObject { get; private set; }
		public EffectAttachType AttachPoint { get; private set; }
		public EffectAttachMode AttachMode { get; private set; }
		public EffectMeshType MeshType { get; private set; }
		public string VisualEffect { get; private set; }
		public bool Scale { get; private set; }
		public bool Loop { get; private set; }

		/// <summary>
		/// For OnAnimEvent effects, the ID the animation event names.
		/// </summary>
		public int AnimEventID { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			// Tokens are read one at a time, and only property names cause a value to be read;
			// names not listed here assign nothing.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					// Names are compared with string.Equals, which is ordinal and case-sensitive,
					// so "event" does not match.
					if (propertyName.Equals("Event"))
					{
						// Enum.Parse matches member names case-sensitively and throws if the
						// string is null or names no member.
						Event = (AttackVisualEffectEvent)Enum.Parse(typeof(AttackVisualEffectEvent), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("AttachObject"))
					{
						AttachObject = (EffectAttachObject)Enum.Parse(typeof(EffectAttachObject), jsonReader.ReadAsString());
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
						VisualEffect = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("Scale"))
					{
						// A JSON null, read as a null bool, is stored as false; AnimEventID
						// likewise turns null into 0.
						Scale = jsonReader.ReadAsBoolean() ?? false;
					}
					else if (propertyName.Equals("Loop"))
					{
						Loop = jsonReader.ReadAsBoolean() ?? false;
					}
					else if (propertyName.Equals("AnimEventID"))
					{
						AnimEventID = jsonReader.ReadAsInt32() ?? 0;
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// The first closing brace ends this structure. For example, {"Scale": true,
					// "AnimEventID": 5} sets those two values and returns at the brace.
					return;
				}
			}
		}
	}
}
