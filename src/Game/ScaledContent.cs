using Onyx;

namespace Game
{
	/// <summary>
	/// Marks a creature as content that grows stronger with the difficulty scaling sets it names.
	/// </summary>
	public class ScaledContent : OnyxBehavior
	{
		public DifficultyScaler Scalers;

		public static explicit operator DifficultyScaler(ScaledContent content)
		{
			return content != null ? content.Scalers : DifficultyScaler.None;
		}
	}
}
