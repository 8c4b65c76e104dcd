using System.Globalization;

namespace Game
{
	/// <summary>
	/// English ordinal numbers: 1st, 2nd, 3rd, 4th, 11th, 21st.
	/// </summary>
	public static class Ordinal
	{
		public static string Get(int number)
		{
			string text = number.ToString(CultureInfo.CurrentCulture);
			int lastTwo = System.Math.Abs(number) % 100;
			if (lastTwo >= 11 && lastTwo <= 13)
			{
				return text + "th";
			}
			switch (System.Math.Abs(number) % 10)
			{
				case 1:
					return text + "st";
				case 2:
					return text + "nd";
				case 3:
					return text + "rd";
				default:
					return text + "th";
			}
		}
	}
}
