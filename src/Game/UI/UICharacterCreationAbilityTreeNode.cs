/*
 * Holds one ability node of the character creation and levelling ability tree, bound to an
 * UnlockableAbility. Assigning SelectedObject pushes the ability to the sibling setter, raises
 * OnSelectedObjectChanged, builds the tooltip for the current character and refreshes the visuals.
 * UpdateSelectionState works out whether the ability is already owned, from a live character (its
 * abilities, grimoire and animal companion) or from the character being created. It then sets the
 * overlays and walks up the tree, marking ancestors and lighting the connecting lines.
 * OnAbilitySelectionChanged turns the component's enabled flag on or off using the level, parent
 * and mutually exclusive sibling checks. CacheComponents must run before UpdateSelectionState,
 * which uses m_button and m_node without null checks.
 */
using System;
using System.Linq;
using Game.GameData;
using JetBrains.Annotations;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationAbilityTreeNode : UIParentCharacterSelectorListener, ISelectAnObjectMutable<UnlockableAbility>
	{
		#region UI Elements

		[Tooltip("GameObject to show only when this ability is available.")]
		[SerializeField]
		private GameObject m_available;
		
		[Tooltip("GameObject to show only when this ability is selected.")]
		[SerializeField] 
		private GameObject m_selected;
		
		[Tooltip("GameObject to show only when we already have this ability.")]
		[SerializeField] 
		private GameObject m_alreadyHave;
		
		[Tooltip("GameObject to show only when this ability is found in your grimoire")]
		[SerializeField] 
		private GameObject m_inGrimoire;
		
		[Tooltip("GameObject to show only when this ability can be affected by spell shaping")]
		[UsedImplicitly, SerializeField]
		private GameObject m_spellShaping;
		
		[Tooltip("GameObject to show only when we already have this ability, and it is a parent")]
		[SerializeField] 
		private GameObject m_lineDispatcherActive;
		
		[Tooltip("GameObject to show only when we don't have this ability, and it is a parent")]
		[SerializeField] 
		private GameObject m_lineDispatcherDeactive;
		
		[Tooltip("GameObject to show only when we already have this ability, and it has a parent")]
		[SerializeField] 
		private GameObject m_lineRecieverActive;

		[Tooltip("GameObject to show only when we don't have this ability, and it has a parent")]
		[SerializeField] 
		private GameObject m_lineRecieverDeactive;

		#endregion

		/// <summary>
		/// The setter only does work when the value actually changes. The order is: store the
		/// ability, push it to m_setter, fire the event, rebuild the tooltip, refresh the state,
		/// then rename the GameObject.
		/// </summary>
		public UnlockableAbility SelectedObject
		{
			get { return m_selectedObject; }
			set
			{
				if (m_selectedObject != value)
				{
					m_selectedObject = value;
					m_setter.SelectedObject = m_selectedObject;
					OnSelectedObjectChanged.Trigger();

					// The tooltip trigger is fetched again on each change and kept in a field.
					// UpdateSelectionState reads it, and so do child nodes walking up through this
					// node.
					trigger = GetComponentInChildren<UITooltipContentTrigger>();
					// Either parent selector may be missing; the tooltip then receives null for
					// that character source.
					CharacterStats characterInstanceChanged     = null;
					CharacterCreationCharacter characterCreator = null;
					if (ParentInstanceSelector != null)
					{
						characterInstanceChanged = ParentInstanceSelector.SelectedObject;
					}

					if (ParentCreationSelector != null)
					{
						characterCreator = ParentCreationSelector.SelectedObject;
					}

					if (trigger)
					{
						trigger.SetTooltipContent(new UICharacterCreationAbilityTooltip(m_selectedObject, this, characterInstanceChanged, characterCreator));
					}

					UpdateSelectionState();
					m_button.UpdateAllImages();
					// The GameObject name follows the ability's DebugName, with fixed names when
					// the ability or its AddAbility is null.
					if (m_selectedObject == null)
					{
						name = "NullUnlockableAbility";
					}
					else if (m_selectedObject.AddAbility == null)
					{
						name = "NullAddAbility";
					}
					else
					{
						name = m_selectedObject.AddAbility.DebugName;
                    }
				}
			}
		}

		private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public OnyxEvent OnSelectedObjectChanged

		{
			get { return m_onSelectedObjectChanged; }
		}

		private UITreeNode m_node;
		private UITooltipContentTrigger trigger;
		private UnlockableAbility m_selectedObject;
		private UIMultiSpriteImageButton m_button;
		private UIAbilitySelectionAbilitySetter m_setter;
		/// <summary>
		/// Child nodes can set this flag directly during their upward walk in UpdateSelectionState,
		/// not only this node.
		/// </summary>
		private bool m_alreadyHasAbility;
		private bool m_abilityFoundInGrimoire;

		/// <summary>
		/// The button, setter and tree node are cached here; ResetAbilityData also calls this
		/// again.
		/// </summary>
		public override void CacheComponents()
		{
			base.CacheComponents();
			m_button = GetComponent<UIMultiSpriteImageButton>();
			m_setter = GetComponent<UIAbilitySelectionAbilitySetter>();
			m_node = GetComponent<UITreeNode>();
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			
			if (m_button)
			{
				m_button.SetEnabled(true);
			}

			UpdateSelectionState();
		}

		protected override void OnyxDisable()
		{
			base.OnyxDisable();
			
			if (m_button)
			{
				m_button.SetEnabled(false);
			}

			// The receiver lines are hidden before the refresh. The refresh can turn them on again
			// through the upward walk if this node has an ability and a parent.
			m_lineRecieverActive.SetActive(false);
			m_lineRecieverDeactive.SetActive(false);

			UpdateSelectionState();
		}

		/// <summary>
		/// When we are rebuilding the tree, we don't want to display behavior from a previous ability selection.
		/// </summary>
		public void ResetAbilityData()
		{
			// Only the receiver lines and the owned flag are cleared; the grimoire flag is
			// recomputed by the next UpdateSelectionState.
			m_lineRecieverActive.SetActive(false);
			m_lineRecieverDeactive.SetActive(false);
			m_alreadyHasAbility = false;
			CacheComponents();
		}

		public bool AlreadyHasAbility
		{
			get { return m_alreadyHasAbility; }
			private set { m_alreadyHasAbility = value; }
		}

		public void OnAbilitySelectionChanged(UnlockableAbility ability)
		{
			// The node is selectable when the manager accepts the ability, or when
			// CheckParentSelection allows it. It must also have no selected, mutually exclusive
			// sibling.
			var pointsRemaining = UIAbilitySelectionManager.Instance.IsAbilityValid(SelectedObject) || CheckParentSelection();
			var choiceFree      = CheckSiblingSelection();

			var enable = pointsRemaining && choiceFree;
			// When enabled does not change, the state is refreshed here directly. The OnyxEnable
			// and OnyxDisable overrides also call UpdateSelectionState.
			if (enable != enabled)
			{
				enabled = enable;
			}
			else
			{
				UpdateSelectionState();
			}
		}

		public void UpdateSelectionState()
		{
			// With no ability, the selection, owned, grimoire and spell shaping overlays are
			// hidden, the button is turned off and the method returns. The line objects and the
			// upward walk are left untouched.
			if (SelectedObject == null)
			{
				m_selected.SetActive(false);
				m_button.SetToggleState(false);
				m_alreadyHave.SetActive(false);
				if (m_inGrimoire != null)
				{
					m_inGrimoire.SetActive(false);
				}

				if (m_spellShaping != null)
				{
					m_spellShaping.SetActive(false);
				}
				m_button.SetEnabled(false);
				return;
			}
			
			// Reset on each refresh so that a grimoire match from an earlier character does not
			// carry over.
			m_abilityFoundInGrimoire = false;
			// A live character from the instance selector takes priority; the creation character
			// is only used when no instance is selected.
			if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
			{
				CharacterStats character = ParentInstanceSelector.SelectedObject;

				// Ownership is OR-combined across the character, its animal companion's stats and
				// the companion manager's ability list, so any one source counts.
				AlreadyHasAbility = BaseProgressionTableGameData.CharacterHasAbility(SelectedObject.AddAbility, character);

				var grimoire = Grimoire.Find(character.gameObject);
				if (grimoire != null)
				{
					m_abilityFoundInGrimoire = grimoire.HasSpell((SelectedObject.AddAbility as GenericAbilityGameData));
				}

				var animalCompanion = GameUtilities.FindAnimalCompanion(character.gameObject);
				if (animalCompanion != null)
				{
					var companionStats = animalCompanion.GetComponent<CharacterStats>();
					if (companionStats)
					{
						AlreadyHasAbility = AlreadyHasAbility || BaseProgressionTableGameData.CharacterHasAbility(SelectedObject.AddAbility, companionStats);					
					}
				}

				var companionManager = character.GetComponent<AnimalCompanionManager>();
				// Also check if the character knows the ability through its animal companion
				if (companionManager != null && SelectedObject.AddAbility is GenericAbilityGameData)
				{
					AlreadyHasAbility = AlreadyHasAbility || companionManager.Abilities.Contains(SelectedObject.AddAbility as GenericAbilityGameData);
				}
			}
			else if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
			{
				// During creation, ownership comes from the creation character's list of known
				// unlockables.
				AlreadyHasAbility = ParentCreationSelector.SelectedObject.CoreData.KnownUnlockables.Contains(SelectedObject.AddAbility);
				
				var grimoire = ParentCreationSelector.SelectedObject.EquippedGrimoire;
				if (grimoire != null)
				{
					m_abilityFoundInGrimoire = grimoire.HasSpell((SelectedObject.AddAbility as GenericAbilityGameData));
				}
			}
			
			// check if we have this or a better ability from an auto grant.
			if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
			{
				// if upgraded bit, then we may have this ability, but not the unlockable.
				AlreadyHasAbility = AlreadyHasAbility || ParentCreationSelector.SelectedObject.HasAutoGrantedAbility(SelectedObject);
			}

			// An ability picked in another tree also counts as owned here.
			AlreadyHasAbility = AlreadyHasAbility || UIAbilitySelectionManager.Instance.IsAbilitySelectedInOtherTree(SelectedObject);
			bool selected     = UIAbilitySelectionManager.Instance.IsAbilitySelected(SelectedObject);

			m_selected.SetActive(selected);
			m_button.SetToggleState(selected);

			if (m_inGrimoire != null)
			{
				// The grimoire marker shows only for an ability that is not selected, not owned
				// and found in the grimoire.
				m_inGrimoire.SetActive(!selected && !AlreadyHasAbility && m_abilityFoundInGrimoire);
			}

			if (m_spellShaping != null)
			{
				// Spell shaping needs both an adjustable ability and a character that can shape.
				// For the creation character that is its CanSpellShape flag; for a live character
				// it is a SpellShaping status effect.
				var canSpellShape = SelectedObject.AddAbility is GenericAbilityGameData && (SelectedObject.AddAbility as GenericAbilityGameData).CanShapeAdjust;
				if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
				{
					canSpellShape = canSpellShape && ParentCreationSelector.SelectedObject.CanSpellShape;
				}
				else if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
				{
					canSpellShape = canSpellShape && 
						ParentInstanceSelector.SelectedObject.StatusEffectManager.HasStatusEffectByType(StatusEffectType.SpellShaping);
				}
				m_spellShaping.SetActive(canSpellShape);
			}
			m_alreadyHave.SetActive(AlreadyHasAbility);
			m_button.SetAppearEnabled(IsAppearEnabled());

			// The button can be clicked only when the ability is not owned and this component is
			// enabled.
			m_button.SetEnabled(!AlreadyHasAbility && enabled);
			var tooltipCharacter = trigger != null ? trigger.Tooltippable as UICharacterCreationAbilityTooltip : null;
			// FromGrimoire is only ever set to true here, never back to false.
			if (tooltipCharacter != null && m_abilityFoundInGrimoire)
			{
				tooltipCharacter.FromGrimoire = true;
			}

			
			// Walks from this node to the root. If a child is owned or selected, its parent is
			// marked owned and its tooltip marked Upgraded, so the marking climbs the whole chain.
			// For example, in A, B, C with C selected, B becomes owned, and then A. A later
			// UpdateSelectionState on a parent recomputes its own flag and can overwrite this.
			var parent   = m_node.Parent;
			var node     = m_node;
			while (parent != null)
			{
				var pNode = parent.GetComponent<UICharacterCreationAbilityTreeNode>();
				var nNode = node.GetComponent<UICharacterCreationAbilityTreeNode>();
				// This is whether the child in the current pair (nNode) is selected, not the
				// parent.
				var selectedParent = UIAbilitySelectionManager.Instance.IsAbilitySelected(nNode.SelectedObject);

				if (pNode != null)
				{
					if (nNode.AlreadyHasAbility || selectedParent)
					{
						pNode.m_alreadyHasAbility = true;
						pNode.m_alreadyHave.SetActive(true);
						pNode.m_button.SetAppearEnabled(true);

						var tooltipTrigger = pNode.trigger;
						var tooltip = tooltipTrigger != null ? tooltipTrigger.Tooltippable as UICharacterCreationAbilityTooltip : null;
						if (tooltip != null)
						{
							tooltip.Upgraded = true;
						}
					}
					// The parent's outgoing line is lit when the parent is owned or the child is
					// selected; the receiver line below follows the child's own state.
					pNode.m_lineDispatcherActive.SetActive(pNode.AlreadyHasAbility ? true : selectedParent);
					pNode.m_lineDispatcherDeactive.SetActive(!pNode.AlreadyHasAbility && !selectedParent);
				}
				
				nNode.m_lineRecieverActive.SetActive(nNode.AlreadyHasAbility ? true : selectedParent);
				nNode.m_lineRecieverDeactive.SetActive(!nNode.AlreadyHasAbility && !selectedParent);


				node = parent;
				parent = parent.Parent;
			}
		}

		/// <summary>
		/// In the BookOfSpells display, grimoire or owned spells look active. In other displays, a
		/// node looks active only when it is enabled and not yet owned.
		/// </summary>
		public bool IsAppearEnabled()
		{
			if (UIAbilitySelectionManager.Instance.CurrentDisplayType == UIAbilitySelectionManager.AbilityDisplay.BookOfSpells)
			{
				return m_abilityFoundInGrimoire || AlreadyHasAbility;
			}
			else
			{
				return enabled && !AlreadyHasAbility;
			}
		}
		
		/// <summary>
		/// Returns false when the level requirements fail. With more than one point to spend, it
		/// returns true when the direct parent's ability is selected, so a parent and child can be
		/// picked together. Otherwise it returns false.
		/// </summary>
		public bool CheckParentSelection()
		{
			// if we don't meet the level requirements for the node, we can't select it.
			if (!UIAbilitySelectionManager.Instance.DoesAbilityPassLevelRequirements(SelectedObject))
			{
				return false;
			}

			// No parents if there are 1 or less points
			if (UIAbilitySelectionManager.Instance.CurrentSelectionState != null && UIAbilitySelectionManager.Instance.CurrentSelectionState.Points > 1)
			{
				var parent = m_node.Parent;
				if (parent != null)
				{
					var parentNode = parent.GetComponent<UICharacterCreationAbilityTreeNode>();
					if (parentNode != null)
					{
						return UIAbilitySelectionManager.Instance.IsAbilitySelected(parentNode.SelectedObject);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns false when any other child of the same parent is selected and marked as a
		/// mutually exclusive upgrade. With one point or fewer, or with no selection state, it
		/// always returns true.
		/// </summary>
		public bool CheckSiblingSelection()
		{
			// No siblings if there are 1 or less points
			if (UIAbilitySelectionManager.Instance.CurrentSelectionState != null && UIAbilitySelectionManager.Instance.CurrentSelectionState.Points > 1)
			{
				var parent = m_node.Parent;
				if (parent != null)
				{				
					// Siblings are reached through the parent's active line objects and the child
					// node of each line.
					foreach (var line in parent.Lines.ActiveChildren)
					{
						var nodeComponent   = line.GetComponent<UITreeLine>();
						var sibling = nodeComponent.Child.GetComponent<UICharacterCreationAbilityTreeNode>();
						if (sibling && sibling != this)
						{
							if (UIAbilitySelectionManager.Instance.IsAbilitySelected(sibling.SelectedObject) && sibling.SelectedObject.Prerequisites.IsMutuallyExclusiveUpgrade)
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// After the character reloads, the owned, grimoire and selection state is recomputed.
		/// </summary>
		protected override void ReloadCharacter()
		{
			base.ReloadCharacter();
			UpdateSelectionState();
		}
	}
}
