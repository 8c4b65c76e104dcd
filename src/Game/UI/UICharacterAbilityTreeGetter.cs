/*
 * Builds one ability tree for the class currently selected in the parent selector, using that
 * class's progression table. On each selection change it clears the UITree and keeps the unlocks
 * that belong to this tree's Type and pass the beta level cap and visibility conditions. It then
 * attaches each kept unlock under the node of the ability it requires, repeating passes until
 * nothing more can be placed. After that it lights the lines leading to abilities the character
 * already has and repositions the layout. Selection and deselection events from the ability
 * selection manager are forwarded to every node, and the same refresh runs once after each
 * rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;

using Game;
using Game.GameData;

namespace Game.UI
{
	[RequireComponent (typeof (UITree))]
	public class UICharacterAbilityTreeGetter : UIParentSelectorListener<CharacterClassGameData> 
	{
		/// <summary>
		/// Each non-empty unlock that passes the level cap fits exactly one of these trees.
		/// Subclass unlocks go to SubclassAbilities, and ShouldUseAbility splits the rest between
		/// active and passive.
		/// </summary>
		public enum TreeType
		{
			MainClassActiveAbilities,
			MainClassPassiveAbilities,
			SubclassAbilities,
		}

		[Tooltip("The set of abilities to use in this tree.")]
		public TreeType Type = TreeType.MainClassActiveAbilities;

		[Tooltip("Parent table for trees")]
		public UITable ParentTable;

		private UITree m_tree;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			
			// These subscriptions are removed in OnyxDestroy, which first checks that the manager
			// instance still exists.
			UISingletonHudWindow<UIAbilitySelectionManager>.Instance.OnAbilitySelected.Subscribe(OnSelectionChanged);
			UISingletonHudWindow<UIAbilitySelectionManager>.Instance.OnAbilityDeselected.Subscribe(OnSelectionChanged);
		}
		
		protected override void OnyxDestroy()
		{
			base.OnyxDestroy();
			if (UISingletonHudWindow<UIAbilitySelectionManager>.Instance != null)
			{
				UISingletonHudWindow<UIAbilitySelectionManager>.Instance.OnAbilitySelected.Unsubscribe(OnSelectionChanged);
				UISingletonHudWindow<UIAbilitySelectionManager>.Instance.OnAbilityDeselected.Unsubscribe(OnSelectionChanged);
			}
		}
		
		/// <summary>
		/// Unlocks with no ability are rejected. In backer beta mode, abilities and phrases at
		/// level 6 or higher are rejected as well.
		/// </summary>
		private bool ShouldUseAbility (UnlockableAbility ability)
		{
			if (ability.AddAbility.IsNullOrEmpty()) {
				return false;
			}

			//beta cap on characters to level 6
			if (GameState.BackerBetaMode)
			{
				GenericAbilityGameData gagd = ability.AddAbility as GenericAbilityGameData;
				if (gagd != null && gagd.AbilityLevel >= 6)
				{
					return false;
				}
				PhraseGameData pgd = ability.AddAbility as PhraseGameData;
				if (pgd != null && pgd.Level >= 6)
				{
					return false;
				}
			}
			
			switch (Type) {
			case TreeType.MainClassActiveAbilities: 
				GenericAbilityGameData abilityGameData = ability.AddAbility as GenericAbilityGameData;
				return abilityGameData != null &&
				!abilityGameData.IsPassive && 
				!ability.IsSubclassAbility;
				
			case TreeType.MainClassPassiveAbilities:
				GenericAbilityGameData genericAbilityData = ability.AddAbility as GenericAbilityGameData;
				// Anything that is not a GenericAbilityGameData, such as a phrase, counts as
				// passive here.
				return (genericAbilityData == null || genericAbilityData.IsPassive) &&
				!ability.IsSubclassAbility;
				
			case TreeType.SubclassAbilities:
				return ability.IsSubclassAbility;

			default:
				throw new NotImplementedException();
			}
		}
		
		protected override void NotifySelectionChanged(CharacterClassGameData selection)
		{
			base.NotifySelectionChanged(selection);
			if (m_tree == null) {
				// RequireComponent ensures a UITree is on this object. It is fetched on first use
				// and kept for later rebuilds and for OnSelectionChanged.
				m_tree = GetComponent <UITree> ();
			}
			
			m_tree.RemoveAllClones();
			m_tree.Populate();
			
			if (ParentSelector.SelectedObject == null) {
				return;
			}
			
			ClassProgressionTableGameData progressionTable = ProgressionTableManagerGameData.Instance.GetClassProgressionTable(ParentSelector.SelectedObject);
			if (progressionTable == null) {
				return;
			}
			
			Dictionary<ProgressionUnlockableGameData, UITreeNode> addedAbilities = new Dictionary<ProgressionUnlockableGameData, UITreeNode>();
			// Works on a copy, so entries can be removed without touching the table. Each pass
			// places every unlock whose required ability already has a node and removes it.
			// Unlocks still waiting on a parent stay for the next pass. Example: with [A requires
			// B, B], the first pass skips A and adds B with no parent, and the second pass adds A
			// under B. The loop ends when the list is empty or a whole pass places nothing.
			List<UnlockableAbility> unlocksToAdd = new List<UnlockableAbility>(progressionTable.AbilityUnlocks);
			bool foundUnlockToAdd = true;
			while (unlocksToAdd.Count > 0 && foundUnlockToAdd != false) {
				foundUnlockToAdd = false;
				for (int i = 0; i < unlocksToAdd.Count; ++i) {
					UnlockableAbility unlockable = unlocksToAdd[i];
					if (!ShouldUseAbility(unlockable))
					{
						// Decrementing i after RemoveAt makes the loop visit the element that
						// shifted into this slot.
						unlocksToAdd.RemoveAt(i--);
						continue;
					}
					
					if (!ScriptManager.EvaluateExpression(unlockable.Prerequisites.VisibilityConditional))
					{
						unlocksToAdd.RemoveAt(i--);
						continue;
					}

					// Only the first entry for a given ability is kept; later ones are dropped
					// with an on-screen design warning.
					if (addedAbilities.ContainsKey(unlockable.AddAbility))
					{
						UIDebug.LogOnScreenWarning("Progression Table '" + progressionTable.DebugName + "' contains multiple entries for unlockable '" + unlockable.AddAbility.DebugName + "'. This is not supported by the UI.",
												   UIDebug.Department.Design);
						unlocksToAdd.RemoveAt(i--);
						continue;
					}
					
					UITreeNode treeNode = null;
					if (!unlockable.Prerequisites.RequiresAbility.IsNullOrEmpty()) {
						if (!addedAbilities.TryGetValue(unlockable.Prerequisites.RequiresAbility, out treeNode)) {
							// The unlock stays in the list and does not count as progress, so it
							// is retried on a later pass once its prerequisite has a node.
							continue;
						}
					}
					
					// we found the requirement for this ability to be in the tree
					unlocksToAdd.RemoveAt(i--);
					foundUnlockToAdd = true;
					// treeNode stays null for unlocks with no required ability. Each new node is
					// recorded under its ability so that later unlocks can find it as their
					// parent.
					UITreeNode childNode = m_tree.AddNode(treeNode, unlockable.Prerequisites.PowerLevelRequirement.MinimumPowerLevel);
					addedAbilities[unlockable.AddAbility] = childNode;
					UICharacterCreationAbilityTreeNode abilityNode = childNode.GetComponent<UICharacterCreationAbilityTreeNode>();
					abilityNode.ResetAbilityData();
					abilityNode.SelectedObject = unlockable;
					
					// Nodes that the selection manager reports as invalid are disabled.
					abilityNode.enabled = UISingletonHudWindow<UIAbilitySelectionManager>.Instance.IsAbilityValid(unlockable);
				}
			}
			
			// print out errors for unlockables left over
			foreach (UnlockableAbility unlockable in unlocksToAdd) {
				// Leftovers are unlocks whose required ability never got a node, either because it
				// is absent from the table or because it was filtered out above.
				Debug.LogWarning("Progression Table '" + progressionTable.DebugName + "' unlockable requires an ability '"+unlockable.Prerequisites.RequiresAbility.DebugName+"' but that ability is not granted by this table");
			}
			m_tree.Reposition();
			
			// A line switches to its active look when the node it leads to already has its
			// ability; other lines keep their current state.
			foreach (GameObject node in m_tree.ActiveChildren) {
				UITreeNode treeNode = node.GetComponent <UITreeNode>();
				foreach (GameObject go in treeNode.Lines.ActiveChildren) {
					UITreeLine treeLine = go.GetComponent <UITreeLine>();
					UICharacterCreationAbilityTreeNode child = treeLine.Child.GetComponent <UICharacterCreationAbilityTreeNode>();
					if (child && child.AlreadyHasAbility) {
						treeLine.ActiveLine.SetActive(true);
						treeLine.DeactiveLine.SetActive(false);
					}
				}
			}
			
			GetComponent<UIBoundsParent>().Reposition();
			ParentTable.Reposition();
			
			// Runs the same per-node refresh that the manager's events trigger, but with no
			// particular ability.
			OnSelectionChanged(null);
		}
		
		private void OnSelectionChanged(UnlockableAbility ability)
		{
			foreach (GameObject go in m_tree.ActiveChildren) {
				UICharacterCreationAbilityTreeNode node = go.GetComponent<UICharacterCreationAbilityTreeNode>();
				if (node) {
					node.OnAbilitySelectionChanged(ability);
				}
			}
		}
	}
}
