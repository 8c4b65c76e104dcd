// Stand-in for the formats library's OEIFormats.FlowCharts.FlowChartNode: one node of an authored flow chart.
namespace OEIFormats.FlowCharts
{
	public class FlowChartNode
	{
	}
}
