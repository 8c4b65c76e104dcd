using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A call of a script function by name, with its parameters as strings.
	/// </summary>
	[Serializable]
	public class ScriptCall : OEIParameterizedCallData
	{
		public string Function;
		public List<string> Parameters = new List<string>();

		public List<string> ParameterData
		{
			get { return Parameters; }
		}

		public string FullName
		{
			get { return Function; }
		}
	}
}
