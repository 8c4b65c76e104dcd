using System;

namespace Game
{
	/// <summary>
	/// The inspector's description of a component class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ClassTooltipAttribute : Attribute
	{
		public readonly string Tooltip;

		public ClassTooltipAttribute(string tooltip)
		{
			Tooltip = tooltip;
		}
	}
}
