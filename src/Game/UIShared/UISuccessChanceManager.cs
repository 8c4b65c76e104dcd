using Onyx;

namespace Game.UI
{
	public class UISuccessChanceManager : SingletonBehavior<UISuccessChanceManager>
	{
	}
}
