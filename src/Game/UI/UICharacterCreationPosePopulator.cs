using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationPosePopulator : UIPopulator
	{
		static List<GameData.PersonalityGameData> s_personalityGameData = new List<GameData.PersonalityGameData>();
		static System.Func<GameData.PersonalityGameData, bool> s_validInCharacterCreation = personality => personality.AvailableInCharacterCreation;
		private CharacterCreationCharacter m_character
		{
			get
			{
				return UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter;
			}
		}

		/// <summary>
		/// A filtered subset of pose personality game data objects that should be able to be chosen during character creation.
		/// </summary>
		/// <value>The default poses.</value>
		private static List<GameData.PersonalityGameData> s_defaultPoses
		{
			get
			{
				// The shared static list is refilled from game data on every read, and a new
				// filtered list is returned each time.
				s_personalityGameData.Clear();
				//get all personality objects
				ResourceManager.GetGameDataObjects<GameData.PersonalityGameData>(s_personalityGameData);

				return s_personalityGameData
					.Where(s_validInCharacterCreation)
						.ToList();
			}
		}

		protected override void OnyxAwake()
		{
			// Old clones are destroyed first, so awaking again does not duplicate the pose
			// entries.
			base.OnyxAwake();
			// destroy any clones
			ClearClones();
			//create new clones.
			Populate(s_defaultPoses.Count());
		}

		/// <summary>
		/// Sets the pose on the cloned populator.
		/// </summary>
		/// <returns>The clone.</returns>
		/// <param name="index">Index.</param>
		public override GameObject ActivateClone(int index)
		{
			GameObject created_clone = base.ActivateClone(index);
			UICharacterCreationPoseSetter posesetter = created_clone.GetComponent<UICharacterCreationPoseSetter>();
			// The clone index is used as an index into a fresh query. This relies on game data
			// coming back in the same order as when the clones were counted.
			posesetter.Pose = s_defaultPoses[index];
			return created_clone;
		}
	}
}
