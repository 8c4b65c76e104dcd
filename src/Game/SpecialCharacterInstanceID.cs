using System;

namespace Game
{
	/// <summary>
	/// Reserved IDs that stand for a role rather than one object.
	/// </summary>
	public static class SpecialCharacterInstanceID
	{
		public static readonly Guid NarratorGuid = new Guid("c2b4f1d0-6a3e-4f5b-9c1d-7e8f9a0b1c2d");
		public static readonly Guid OwnerGuid = new Guid("d3c5e2f1-7b4f-4a6c-8d2e-8f9a0b1c2d3e");
	}
}
