// Stand-in for the engine's UnityEngine.KeyCode: the keys and buttons the game's controls are mapped to.
namespace UnityEngine
{
	public enum KeyCode
	{
		KeypadMinus = 269,
		KeypadPlus = 270,
		Mouse2 = 325
	}
}
