using System.Collections.Generic;
using Onyx;

namespace Game
{
	/// <summary>
	/// The game's named global variables, which scripts read and set; an unset variable is 0.
	/// </summary>
	public class GlobalVariables : SingletonBehavior<GlobalVariables>
	{
		private readonly Dictionary<string, int> m_variables = new Dictionary<string, int>();

		public int GetVariable(string name)
		{
			int value;
			return name != null && m_variables.TryGetValue(name, out value) ? value : 0;
		}

		public void SetVariable(string name, int value)
		{
			if (name != null)
			{
				m_variables[name] = value;
			}
		}
	}
}
