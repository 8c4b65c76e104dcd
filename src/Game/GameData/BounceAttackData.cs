/*
 * Holds how an attack bounces and fills itself from JSON. Parse reads the properties of one object
 * by exact, case-sensitive name and sets each from its typed value. It skips unknown properties
 * and returns at the object's closing brace.
 */
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How an attack bounces on to further targets after its first hit.
	/// </summary>
	public class BounceAttackData : GameDataStructure
	{
		public BounceAttackData()
		{
		}

		public int Bounces { get; private set; }
		public float Range { get; private set; }
		/// <summary>
		/// Damage multiplier applied once per bounce: 0.5 halves the damage at each jump.
		/// </summary>
		public float Multiplier { get; private set; } = 1f;
		public float Delay { get; private set; }
		public bool NeverBounce { get; private set; }
		public bool AlwaysBounceAtEnemies { get; private set; }
		public bool InRangeOrder { get; private set; }
		public bool NoRepeatTargets { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			// The loop also ends when the reader runs out of tokens, so a truncated object leaves
			// the remaining properties at their defaults.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Bounces"))
					{
						Bounces = jsonReader.ReadAsInt32() ?? 0;
					}
					else if (propertyName.Equals("Range"))
					{
						Range = (float)(jsonReader.ReadAsDouble() ?? 0.0);
					}
					else if (propertyName.Equals("Multiplier"))
					{
						// A JSON null maps to 1.0, the property's default, not 0, so an explicit
						// null leaves damage unscaled.
						Multiplier = (float)(jsonReader.ReadAsDouble() ?? 1.0);
					}
					else if (propertyName.Equals("Delay"))
					{
						Delay = (float)(jsonReader.ReadAsDouble() ?? 0.0);
					}
					else if (propertyName.Equals("NeverBounce"))
					{
						NeverBounce = jsonReader.ReadAsBoolean() ?? false;
					}
					else if (propertyName.Equals("AlwaysBounceAtEnemies"))
					{
						AlwaysBounceAtEnemies = jsonReader.ReadAsBoolean() ?? false;
					}
					else if (propertyName.Equals("InRangeOrder"))
					{
						InRangeOrder = jsonReader.ReadAsBoolean() ?? false;
					}
					else if (propertyName.Equals("NoRepeatTargets"))
					{
						NoRepeatTargets = jsonReader.ReadAsBoolean() ?? false;
					}
					else
					{
						// Skip on a property name moves past its whole value, nested objects
						// included, so an inner closing brace cannot end the parse early.
						jsonReader.Skip();
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}
