using Onyx;

namespace Game
{
	/// <summary>
	/// How a non-party character can be dealt with; here, how hard it is to pick its pockets. A
	/// theft needs the thief's sleight of hand to reach the item's requirement, and is noticed
	/// when it falls short of the detection requirement.
	/// </summary>
	public class NPCInteraction : OnyxBehavior
	{
		public int PickpocketDifficulty;

		public int GetPickpocketAllowedRequirement(Item item)
		{
			return PickpocketDifficulty + SkillManager.GetSleightOfHandItemModifier(item.ItemData.FilterType);
		}

		public int GetPickpocketDetectedRequirement(Item item)
		{
			return PickpocketDifficulty + SkillManager.GetSleightOfHandDetectionModifier(item.ItemData.FilterType);
		}

		public bool IsPickpocketAllowed(Item item)
		{
			return ThiefSkill() >= GetPickpocketAllowedRequirement(item);
		}

		public bool IsPickpocketDetected(Item item)
		{
			return ThiefSkill() < GetPickpocketDetectedRequirement(item);
		}

		/// <summary>
		/// The best sleight of hand among the selected party members.
		/// </summary>
		private static int ThiefSkill()
		{
			int best = 0;
			if (PartyManager.Instance == null)
			{
				return best;
			}
			foreach (PartyMember member in PartyManager.Instance.GetSelectedPartyMembers())
			{
				CharacterStats stats = member.GetComponent<CharacterStats>();
				if (stats != null)
				{
					best = System.Math.Max(best, stats.CalculateSkillWithAssists(SkillManager.SleightOfHandSkill));
				}
			}
			return best;
		}
	}
}
