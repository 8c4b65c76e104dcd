using System.Globalization;

namespace Game
{
	/// <summary>
	/// Whole numbers as text, in the player's culture or the invariant one.
	/// </summary>
	public static class IntUtils
	{
		public static string ToStringLocal(int value)
		{
			return value.ToString(CultureInfo.CurrentCulture);
		}

		public static string ToStringInvariant(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
