// Stand-in for the formats library's OEIFormats.FlowCharts.AI.AIDecisionTreeData: an authored AI decision tree, a list of nodes.
using System;
using System.Collections.Generic;

namespace OEIFormats.FlowCharts.AI
{
	public class AIDecisionTreeData : IDataObject
	{
		public Guid ID { get; set; }

		public List<FlowChartNode> Nodes = new List<FlowChartNode>();
	}
}
