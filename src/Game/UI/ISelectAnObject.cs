using Onyx;

namespace Game.UI
{
	/// <summary>
	/// A widget that holds a selected object; widgets below it follow the selection through
	/// OnSelectedObjectChanged.
	/// </summary>
	public interface ISelectAnObject<T> : IMonoBehaviour
	{
		T SelectedObject { get; }

		OnyxEvent OnSelectedObjectChanged { get; }
	}
}
