using Game.GameData;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// Selector component that selects the base class of the parent selected character.
	/// </summary>
	[ClassTooltip("Selector component that selects the base class of the parent selected character.")]
	public class UICharacterCreationPendingClassSelector : UIParentSelectorListener<CharacterCreationCharacter>,ISelectAnObject<CharacterClassGameData>, IMonoBehaviour
	{

		/// <summary>
		/// Char class data of the parent selection
		/// </summary>
		/// <value>The selected object.</value>
		public CharacterClassGameData SelectedObject
		{
			get
			{
				if(ParentSelector == null || ParentSelector.SelectedObject == null)
				{
					return null;
				}
				else
				{
					return ParentSelector.SelectedObject.ClassSelections[0];
				}
			}
		}
		
		/// <summary>
		/// Created at field initialisation, so the event exists before any selection notification
		/// arrives.
		/// </summary>
		private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		/// <summary>
		/// Event triggered any time this selector's selection is changed
		/// </summary>
		/// <value>The on selected object changed.</value>
		public OnyxEvent OnSelectedObjectChanged
		{
			get
			{
				return m_onSelectedObjectChanged;
			}
		}

		/// <summary>
		/// Hook to connect the selection to any deriving MonoBehaviours.
		/// </summary>
		/// <param name="selection">Selection.</param>
		protected override void NotifySelectionChanged(CharacterCreationCharacter selection)
		{
			base.NotifySelectionChanged(selection);
			OnSelectedObjectChanged.Trigger();
		}
	}
}
