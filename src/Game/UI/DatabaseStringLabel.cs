using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Fills the text on its object with a string of a string table, in the current language;
	/// FormatString, when set, is the text shown with the string in place of {0}.
	/// </summary>
	[RequireComponent(typeof(TextMeshPro))]
	public class DatabaseStringLabel : MonoBehaviour
	{
		public DatabaseString DatabaseString = new DatabaseString(StringTableType.Gui);

		public Gender Gender = Gender.Neuter;

		public string FormatString = string.Empty;

		private void Start()
		{
			RefreshText();
		}

		public void SetString(StringTableType table, int stringID, Gender gender)
		{
			DatabaseString = new DatabaseString(table, stringID);
			Gender = gender;
			RefreshText();
		}

		/// <summary>
		/// Empties the label and forgets its string.
		/// </summary>
		public void Clear()
		{
			DatabaseString = new DatabaseString(DatabaseString.GetStringTable());
			FormatString = string.Empty;
			RefreshText();
		}

		public void RefreshText()
		{
			TMP_Text label = GetComponent<TMP_Text>();
			if (label == null)
			{
				return;
			}
			string text = DatabaseString.IsValidString ? DatabaseString.GetText(Gender) : string.Empty;
			label.text = string.IsNullOrEmpty(FormatString) ? text : string.Format(FormatString, text);
		}
	}
}
