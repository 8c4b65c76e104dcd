/*
 * Holds one extra damage component, a damage type plus a fraction of the base damage. It is read
 * from JSON game data or built from a type and a percent. Parse reads properties until the
 * object's closing token, and ToString renders the proc as UI text, which DamageData.GetString
 * appends after a comma.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using Onyx;
using Game;
using Game.GameData;

namespace Game.GameData
{
	public class DamageProc : GameDataStructure
	{
		public DamageProc()
		{
		}
		
		public DamageProc(DamageProc other)
		{
			PercentOfBaseDamage = other.PercentOfBaseDamage;
			DamageType = other.DamageType;
		}

		public DamageProc(DamageType type, float percent)
		{
			PercentOfBaseDamage = percent;
			DamageType = type;
		}
		
		public DamageType DamageType { get; private set; }
		public float PercentOfBaseDamage { get; private set; }
		
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DamageType"))
					{
						// Enum.Parse throws when the string is not a DamageType member name.
						DamageType = (DamageType)System.Enum.Parse(typeof (DamageType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("PercentOfBaseDamage"))
					{
						PercentOfBaseDamage = (float)jsonReader.ReadAsDecimal();
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
		
		public override string ToString()
		{
			// The stored fraction is turned into a multiplier before formatting, so a
			// PercentOfBaseDamage of 0.25 is passed as 1.25 and shown as a percent bonus.
			return GuiStringTable.Format(1208, TextUtils.MultiplierAsPercentBonus(1 + PercentOfBaseDamage), GuiStringTable.GetDamageTypeString(DamageType));
		}
	}
}
