using Game.UI;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What a level holds for its interface: the windows (character creation, ability trees,
	/// challenges, party management, options, inventory, store, stash, journal) and the HUD widgets,
	/// all hidden until opened, with the HUD following the player character.
	/// </summary>
	public partial class MainScene
	{
		public UIScene UI { get; private set; }

		partial void BuildUIParts()
		{
			UI = UIScene.Build(PlayerCharacter);
			m_started.AddRange(UI.Started);
		}

		/// <summary>
		/// Opens the character creation window on the player character, as a new character or to
		/// level it up.
		/// </summary>
		public void OpenCharacterCreation(UICharacterCreationManager.CharacterCreationType creationType = UICharacterCreationManager.CharacterCreationType.NewCharacter)
		{
			UI.OpenCharacterCreation(PlayerCharacter, creationType);
			m_started.Add("character creation window opened on '" + PlayerCharacter.name + "'");
		}
	}
}
