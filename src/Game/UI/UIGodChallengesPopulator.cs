/*
 * Fills cloned child entries with god challenges, filtered by category and by an excluded
 * category, and optionally limited to those currently enabled; each match is assigned to a clone's
 * SelectedObject. When m_onlySelected is set, it listens to the enabled list's ListChanged event
 * and rebuilds on every change. Hovering any clone raises OnGodChallengeHovered with that clone's
 * challenge, which UIChallengesManager uses for its hover text.
 */
using System.ComponentModel;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public class UIGodChallengesPopulator : UIPopulator
	{
		[SerializeField]
		private bool m_onlySelected;

		[Tooltip("The category of challenges to populate. 'None' is All."), SerializeField]
		private GameData.GodChallengeType m_type = GameData.GodChallengeType.None;

		[Tooltip("Category of challenges to exclude. 'None' is None."), SerializeField]
		private GameData.GodChallengeType m_excludeType = GameData.GodChallengeType.None;

		public OnyxEvent<GameData.GodChallengeGameData, bool> OnGodChallengeHovered = new OnyxEvent<GameData.GodChallengeGameData, bool>();

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			if(m_onlySelected)
				GameState.Option.EnabledGodChallenges.ListChanged += OnGodChallengeEnabledChanged;

			Reload();
		}

		protected override void OnyxDisable()
		{
			base.OnyxDisable();

			// Removal runs whether or not m_onlySelected subscribed, since removing a handler that
			// was never added leaves a C# event unchanged.
			GameState.Option.EnabledGodChallenges.ListChanged -= OnGodChallengeEnabledChanged;
		}

		private void OnGodChallengeEnabledChanged(object sender, ListChangedEventArgs e)
		{
			Reload();
		}

		protected override void InitClone(GameObject clone)
		{
			base.InitClone(clone);

			// Each clone gets its hover handler once, when it is initialized.
			UIEventListener.Get(clone).onHover += OnChildHover;
		}

		private void OnChildHover(GameObject sender, bool over)
		{
			ISelectAnObject<GameData.GodChallengeGameData> selection = sender.GetComponent<ISelectAnObject<GameData.GodChallengeGameData>>();
			// Clones without an ISelectAnObject component raise no hover event.
			if(selection != null)
				OnGodChallengeHovered.Trigger(selection.SelectedObject, over);
		}

		private void Reload()
		{
			int count = 0;
			foreach(GameData.GodChallengeGameData gc in CustomGameDataLookup.GetAllGodChallenges())
			{
				// A None m_type means no category filter, and a None m_excludeType excludes nothing.
				if(m_type != GameData.GodChallengeType.None && gc.Type != m_type)
					continue;

				if(m_excludeType != GameData.GodChallengeType.None && gc.Type == m_excludeType)
					continue;

				if(!m_onlySelected || GameState.Option.EnabledGodChallenges.Contains(gc))
				{
					// count picks the clone index and ends up as the total passed to Populate; for
					// example, three matches use clones 0 to 2 and then call Populate(3).
					ISelectAnObjectMutable<GameData.GodChallengeGameData> selection = ActivateClone<ISelectAnObjectMutable<GameData.GodChallengeGameData>>(count++);
					selection.SelectedObject = gc;
				}
			}

			Populate(count);
		}
	}
}
