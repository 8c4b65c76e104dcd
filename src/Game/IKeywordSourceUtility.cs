/*
 * Extension overloads that report whether an IKeywordSource has at least one of several keywords,
 * stopping at the first hit; an empty collection yields false.
 */
using Game.GameData;
using System.Collections.Generic;

namespace Game
{
	public static class IKeywordSourceUtility
	{
		public static bool HasKeyword(this IKeywordSource obj, IList<KeywordGameData> keywords)
		{
			for (int i = 0; i < keywords.Count; ++i)
			{
				if (obj.HasKeyword(keywords[i]))
				{
					return true;
				}
			}
			return false;
		}

		public static bool HasKeyword(this IKeywordSource obj, IEnumerable<KeywordGameData> keywords)
		{
			foreach (KeywordGameData keyword in keywords)
			{
				if (obj.HasKeyword(keyword))
				{
					return true;
				}
			}
			return false;
		}

		public static bool HasKeyword(this IKeywordSource obj, params KeywordGameData[] keywords)
		{
			// Casting to IList selects the indexed overload rather than recursing into this one.
			return obj.HasKeyword((IList<KeywordGameData>)keywords);
		}
	}
}
