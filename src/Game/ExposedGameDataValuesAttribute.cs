using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Lists the members of the referenced game data that the inspector shows beside the field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ExposedGameDataValuesAttribute : PropertyAttribute
	{
		public readonly string[] ValueNames;

		public ExposedGameDataValuesAttribute(string[] valueNames)
		{
			ValueNames = valueNames;
		}
	}
}
