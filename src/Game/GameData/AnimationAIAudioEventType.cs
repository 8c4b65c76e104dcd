/*
 * Animation moments that raise AI audio; None is the zero default.
 */
namespace Game.GameData
{
	public enum AnimationAIAudioEventType
	{
		None,
		Death,
		Gibbed,
		HitReact,
		Cower,
		Emerge,
		Paralyzed,
	}
}
