using System.Text;

namespace Game
{
	/// <summary>
	/// Whole numbers as Roman numerals, as the power levels are shown.
	/// </summary>
	public static class RomanNumeral
	{
		private static readonly int[] s_values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		private static readonly string[] s_numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

		/// <summary>
		/// 4 gives "IV" and 9 gives "IX"; zero and below have no numeral and give "0" and the
		/// number itself.
		/// </summary>
		public static string Convert(int value)
		{
			if (value <= 0)
			{
				return value.ToString();
			}
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < s_values.Length; i++)
			{
				while (value >= s_values[i])
				{
					result.Append(s_numerals[i]);
					value -= s_values[i];
				}
			}
			return result.ToString();
		}
	}
}
