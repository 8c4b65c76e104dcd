using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A grid of colour swatches, one clone per colour; a click on a swatch picks its colour.
	/// </summary>
	public class UIColorListPopulator : UIPopulator
	{
		private readonly List<Color> m_colors = new List<Color>();
		private readonly OnyxEvent<Color> m_onColorChanged = new OnyxEvent<Color>();

		public OnyxEvent<Color> OnColorChanged
		{
			get { return m_onColorChanged; }
		}

		public IList<Color> Colors
		{
			get { return m_colors; }
		}

		public void Set(List<Color> colors)
		{
			m_colors.Clear();
			if (colors != null)
			{
				m_colors.AddRange(colors);
			}
			RefreshVisuals();
		}

		/// <summary>
		/// One swatch per colour, each drawn in its colour.
		/// </summary>
		public void RefreshVisuals()
		{
			Populate(m_colors.Count);
			for (int i = 0; i < m_colors.Count; i++)
			{
				UIWidget swatch = m_clones[i].GetComponent<UIWidget>();
				if (swatch != null)
				{
					swatch.color = m_colors[i];
				}
			}
		}

		protected override void InitClone(GameObject clone)
		{
			base.InitClone(clone);
			UIEventListener.Get(clone).onClick += OnSwatchClick;
		}

		private void OnSwatchClick(GameObject swatch)
		{
			int index = m_clones.IndexOf(swatch);
			if (index >= 0 && index < m_colors.Count)
			{
				m_onColorChanged.Trigger(m_colors[index]);
			}
		}
	}
}
