using Game.GameData;

namespace Game
{
	public static class IDisplayNameUtilities
	{
		/// <summary>
		/// The name in its neutral form; empty for null or a destroyed object.
		/// </summary>
		public static string GetName(this IDisplayName displayName)
		{
			if (!UnityObjectUtilities.IsNotNullGeneric(displayName))
			{
				return string.Empty;
			}
			return displayName.GetName(Gender.Neuter) ?? string.Empty;
		}
	}
}
