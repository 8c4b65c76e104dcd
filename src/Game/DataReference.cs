using Onyx;

namespace Game
{
	/// <summary>
	/// Tests on references to game data records.
	/// </summary>
	public static class DataReference
	{
		/// <summary>
		/// True for a null reference and for one that names no record (it resolves to Empty).
		/// </summary>
		public static bool IsNullOrEmpty(GameDataReference reference)
		{
			return reference == null || reference.IsEmpty();
		}
	}
}
