// Stand-in for the formats library's OEIFormats.FlowCharts.ConditionalExpression: scripted conditions joined by their operators.
using System.Collections.Generic;

namespace OEIFormats.FlowCharts
{
	public class ConditionalExpression
	{
		public List<ConditionalCall> Components = new List<ConditionalCall>();
	}
}
