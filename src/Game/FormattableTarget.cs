using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The target label that stat block effects are listed under ("Enemy", "Self", ...). It is a
	/// fixed text, a text with its own wording for hostile targets, or (for the general target)
	/// the wording of the target type asked for. AdditionalFormatCall, when set, is a format whose
	/// {0} receives the label, as in "{0} when hit".
	/// </summary>
	public class FormattableTarget
	{
		private static readonly Dictionary<string, int> s_targetTypeIDs = new Dictionary<string, int>
		{
			{ "None", 9010 }, { "All", 9011 }, { "Self", 9012 }, { "NotSelf", 9013 }, { "Hostile", 9014 },
			{ "AllyNotSelf", 9015 }, { "AllyNotSelfOrHostile", 9016 },
		};

		private readonly int m_stringID = -1;
		private readonly string m_text;
		private readonly string m_hostileText;
		private readonly bool m_byTargetType;

		public string AdditionalFormatCall;

		public FormattableTarget(int stringID)
		{
			m_stringID = stringID;
		}

		public FormattableTarget(string text, string hostileText)
		{
			m_text = text;
			m_hostileText = hostileText;
		}

		public FormattableTarget(FormattableTarget other)
		{
			if (other != null)
			{
				m_stringID = other.m_stringID;
				m_text = other.m_text;
				m_hostileText = other.m_hostileText;
				m_byTargetType = other.m_byTargetType;
				AdditionalFormatCall = other.AdditionalFormatCall;
			}
		}

		private FormattableTarget(bool byTargetType)
		{
			m_byTargetType = byTargetType;
		}

		/// <summary>
		/// A label worded by the target type it is asked for.
		/// </summary>
		internal static FormattableTarget ByTargetType()
		{
			return new FormattableTarget(true);
		}

		public string GetText(TargetType targetType = TargetType.All)
		{
			string text;
			if (m_byTargetType)
			{
				int id;
				text = s_targetTypeIDs.TryGetValue(targetType.ToString(), out id) ? GuiStringTable.GetText(id) : targetType.ToString();
			}
			else if (m_hostileText != null && targetType == TargetType.Hostile)
			{
				text = m_hostileText;
			}
			else if (m_text != null)
			{
				text = m_text;
			}
			else
			{
				text = GuiStringTable.GetText(m_stringID);
			}

			if (!string.IsNullOrEmpty(AdditionalFormatCall))
			{
				text = StringUtility.Format(AdditionalFormatCall, text);
			}
			return text;
		}
	}
}
