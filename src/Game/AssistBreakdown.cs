using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// How a character's skill is built, assists included, for the skill panel of character
	/// creation: the character and skill it describes, and the bonuses recorded into it.
	/// </summary>
	public class AssistBreakdown : StatBreakdown
	{
		public GameObject Character { get; private set; }

		public SkillGameData Skill { get; private set; }

		public AssistBreakdown(GameObject character, SkillGameData skill) : base(StringTableType.Gui)
		{
			Character = character;
			Skill = skill;
		}
	}
}
