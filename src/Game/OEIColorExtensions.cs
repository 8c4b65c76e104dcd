/*
 * Converts an OEIColor to a Unity Color through ColorUtilities.Color.
 */
using OEIFormats;
using Onyx;

namespace Game
{
	public static class OEIColorExtensions
	{
		public static UnityEngine.Color Color(this OEIColor color)
		{
			return ColorUtilities.Color(color);
		}
	}
}
