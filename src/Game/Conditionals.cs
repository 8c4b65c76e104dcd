using Game.GameData;

namespace Game
{
	public static class Conditionals
	{
		/// <summary>
		/// Compares value with the reference by the operator: value op reference.
		/// </summary>
		public static bool CompareFloat(float value, float reference, Operator op)
		{
			switch (op)
			{
				case Operator.EqualTo:
					return value == reference;
				case Operator.NotEqualTo:
					return value != reference;
				case Operator.GreaterThan:
					return value > reference;
				case Operator.GreaterThanOrEqualTo:
					return value >= reference;
				case Operator.LessThan:
					return value < reference;
				case Operator.LessThanOrEqualTo:
					return value <= reference;
				default:
					return false;
			}
		}
	}
}
