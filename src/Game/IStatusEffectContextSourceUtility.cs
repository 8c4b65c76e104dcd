using System.Collections.Generic;

namespace Game
{
	public static class IStatusEffectContextSourceUtility
	{
		/// <summary>
		/// Appends the source and then, depth first, every source its children bring. A null
		/// source adds nothing.
		/// </summary>
		public static void GetAllSources(this IStatusEffectContextSource source, List<IStatusEffectContextSource> sources)
		{
			if (source == null)
			{
				return;
			}

			sources.Add(source);

			IStatusEffectContextChildSource parent = source as IStatusEffectContextChildSource;
			if (parent != null)
			{
				IList<IStatusEffectContextSource> children = parent.GetChildStatusEffectSources(new List<IStatusEffectContextSource>());
				for (int i = 0; i < children.Count; ++i)
				{
					children[i].GetAllSources(sources);
				}
			}
		}
	}
}
