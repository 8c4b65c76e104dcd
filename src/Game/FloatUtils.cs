using System.Globalization;

namespace Game
{
	/// <summary>
	/// Numbers as text in the player's culture.
	/// </summary>
	public static class FloatUtils
	{
		public static string ToStringLocal(this float value, string format = "#0.##")
		{
			return value.ToString(format, CultureInfo.CurrentCulture);
		}

		public static string ToStringLocal(this int value)
		{
			return value.ToString(CultureInfo.CurrentCulture);
		}
	}
}
