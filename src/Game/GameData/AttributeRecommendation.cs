using System;

namespace Game.GameData
{
	/// <summary>
	/// An attribute a class calls for; the interface marks it with a star.
	/// </summary>
	[Serializable]
	public class AttributeRecommendation
	{
		public AttributeType Type;
	}
}
