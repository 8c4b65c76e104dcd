using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A scripted call named by function and given its parameters as strings.
	/// </summary>
	public interface OEIParameterizedCallData
	{
		List<string> ParameterData { get; }

		string FullName { get; }
	}
}
