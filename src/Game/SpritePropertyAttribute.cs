using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Marks a string field as the name of a sprite in the atlas at AtlasPath.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SpritePropertyAttribute : PropertyAttribute
	{
		public readonly string AtlasPath;

		public SpritePropertyAttribute(string atlasPath)
		{
			AtlasPath = atlasPath;
		}
	}
}
