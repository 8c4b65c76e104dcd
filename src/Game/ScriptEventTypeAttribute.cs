using System;

namespace Game
{
	/// <summary>
	/// Names the script events a component raises, so the editor offers only those.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public sealed class ScriptEventTypeAttribute : Attribute
	{
		public readonly ScriptEvent.ScriptEvents[] Events;

		public ScriptEventTypeAttribute(params ScriptEvent.ScriptEvents[] events)
		{
			Events = events;
		}
	}
}
