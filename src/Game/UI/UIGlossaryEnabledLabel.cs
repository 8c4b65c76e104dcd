using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Links the glossary terms found in the text on its object to their entries, except the term
	/// it is told to ignore (the entry the text itself describes).
	/// </summary>
	public class UIGlossaryEnabledLabel : MonoBehaviour
	{
		public GlossaryEntryGameDataReference IgnoreTerm = new GlossaryEntryGameDataReference();
	}
}
