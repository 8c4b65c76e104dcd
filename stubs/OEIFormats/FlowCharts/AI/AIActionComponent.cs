// Stand-in for the formats library's OEIFormats.FlowCharts.AI.AIActionComponent: the settings of an action node.
using System;

namespace OEIFormats.FlowCharts.AI
{
	public class AIActionComponent
	{
		public Guid AbilityID;
	}
}
