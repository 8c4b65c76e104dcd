// Stand-in for the formats library's OEIFormats.FlowCharts.ConditionalCall: one scripted condition of a flow chart.
namespace OEIFormats.FlowCharts
{
	public class ConditionalCall
	{
		public LogicalOperator Operator = LogicalOperator.And;

		public bool Not;

		public CallData Data = new CallData();
	}
}
