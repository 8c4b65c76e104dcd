using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// One clone per subclass of a class, skipping banned subclasses; each clone is told its
	/// subclass through its ISelectAnObjectMutable.
	/// </summary>
	public class UICharacterClassSubclassPopulator : UIPopulator
	{
		private CharacterClassGameData m_overrideClass;
		private List<CharacterSubClassGameData> m_bannedSubclasses = new List<CharacterSubClassGameData>();

		/// <summary>
		/// The class whose subclasses are listed.
		/// </summary>
		public CharacterClassGameData OverrideClass
		{
			get { return m_overrideClass; }
			set
			{
				m_overrideClass = value;
				Reload();
			}
		}

		/// <summary>
		/// Subclasses left out of the list; the list given is kept, not copied.
		/// </summary>
		public List<CharacterSubClassGameData> BannedSubclasses
		{
			get { return m_bannedSubclasses; }
			set
			{
				m_bannedSubclasses = value ?? new List<CharacterSubClassGameData>();
				Reload();
			}
		}

		public void Reload()
		{
			int count = 0;
			if (!DataObject.IsNullOrEmpty(m_overrideClass))
			{
				foreach (CharacterSubClassGameData subclass in CustomGameDataLookup.GetAllSubclasses())
				{
					if (subclass.ForClass != m_overrideClass || m_bannedSubclasses.Contains(subclass))
					{
						continue;
					}
					ISelectAnObjectMutable<CharacterSubClassGameData> clone = ActivateClone<ISelectAnObjectMutable<CharacterSubClassGameData>>(count++);
					if (clone != null)
					{
						clone.SelectedObject = subclass;
					}
				}
			}
			Populate(count);
		}
	}
}
