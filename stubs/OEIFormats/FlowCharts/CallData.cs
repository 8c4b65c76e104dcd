// Stand-in for the formats library's OEIFormats.FlowCharts.CallData: the function name and parameters of a scripted call.
using System.Collections.Generic;

namespace OEIFormats.FlowCharts
{
	public class CallData
	{
		public string FullName = string.Empty;

		public List<string> Parameters = new List<string>();
	}
}
