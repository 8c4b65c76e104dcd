namespace Game
{
	/// <summary>
	/// Plays one flow chart, such as a conversation, node by node.
	/// </summary>
	public class FlowChartPlayer
	{
		/// <summary>
		/// The node being played.
		/// </summary>
		public int CurrentNodeID { get; set; }
	}
}
