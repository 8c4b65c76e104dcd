// Stand-in for the formats library's OEIFormats.FlowCharts.ConditionalExpression: a list of scripted conditions.

namespace OEIFormats.FlowCharts
{
	public class ConditionalExpression
	{
	}
}
