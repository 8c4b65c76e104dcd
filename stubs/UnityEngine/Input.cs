// Stand-in for the engine's UnityEngine.Input: there is no input device, so the pointer stays where it was last put.
// The setter of mousePosition is the stand-in's own entry for the host and tests to move the pointer, not engine API.
namespace UnityEngine
{
	public static class Input
	{
		/// <summary>
		/// The pointer's position on the screen, in pixels from the bottom left corner.
		/// </summary>
		public static Vector3 mousePosition { get; set; }
	}
}
