using Onyx;

namespace Game.UI
{
	/// <summary>
	/// A widget that follows the character selected above it: a live character, a character being
	/// created, or both. It reloads when it starts, each time it is enabled again, and each time
	/// either selection changes.
	/// </summary>
	public class UIParentCharacterSelectorListener : OnyxBehavior
	{
		private ISelectAnObject<CharacterStats> m_parentInstanceSelector;
		private ISelectAnObject<CharacterCreationCharacter> m_parentCreationSelector;
		private bool m_parentFound;
		private bool m_started;

		protected ISelectAnObject<CharacterStats> ParentInstanceSelector
		{
			get
			{
				CheckFindParent();
				return m_parentInstanceSelector;
			}
		}

		protected ISelectAnObject<CharacterCreationCharacter> ParentCreationSelector
		{
			get
			{
				CheckFindParent();
				return m_parentCreationSelector;
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			m_started = true;
			CheckFindParent();
			ReloadCharacter();
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			if (m_started)
			{
				ReloadCharacter();
			}
		}

		protected override void OnyxDestroy()
		{
			if (m_parentInstanceSelector != null)
			{
				m_parentInstanceSelector.OnSelectedObjectChanged.UnsubscribeSafe(ReloadCharacter);
			}
			if (m_parentCreationSelector != null)
			{
				m_parentCreationSelector.OnSelectedObjectChanged.UnsubscribeSafe(ReloadCharacter);
			}
			base.OnyxDestroy();
		}

		public void CheckFindParent()
		{
			if (!m_parentFound)
			{
				FindParent();
			}
		}

		public virtual void FindParent()
		{
			m_parentFound = true;
			UIParentSelectorListener<CharacterStats>.FindAndSubscribe(ref m_parentInstanceSelector, transform, ReloadCharacter, false);
			UIParentSelectorListener<CharacterCreationCharacter>.FindAndSubscribe(ref m_parentCreationSelector, transform, ReloadCharacter, false);
		}

		protected virtual void ReloadCharacter()
		{
		}
	}
}
