// Stand-in for the formats library's OEIFormats.FlowCharts.AI.AIActionData: a decision tree node that picks an action.
namespace OEIFormats.FlowCharts.AI
{
	public class AIActionData : FlowChartNode
	{
		public object Component;
	}
}
