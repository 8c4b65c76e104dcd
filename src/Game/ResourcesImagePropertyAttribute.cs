using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Marks a string field as the path of an image under Resources.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ResourcesImagePropertyAttribute : PropertyAttribute
	{
	}
}
