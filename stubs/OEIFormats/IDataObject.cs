// Stand-in for the formats library's common interface of an authored data object.
using System;

namespace OEIFormats
{
	public interface IDataObject
	{
		Guid ID { get; }
	}
}
