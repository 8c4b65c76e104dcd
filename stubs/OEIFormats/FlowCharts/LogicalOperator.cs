// Stand-in for the formats library's OEIFormats.FlowCharts.LogicalOperator: how a conditional joins the one before it.
namespace OEIFormats.FlowCharts
{
	public enum LogicalOperator
	{
		And,
		Or
	}
}
