using UnityEngine;

namespace Game.UI
{
	public class UISkillAssistContent : MonoBehaviour
	{
	}
}
