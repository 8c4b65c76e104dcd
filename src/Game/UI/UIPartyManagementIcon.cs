/*
 * One portrait slot on the party management screen, on the roster side when isRoster is set and on
 * the active party side otherwise. SetPartyMember fills or hides the portrait and enables or
 * disables the button. Hovering selects or deselects the member on the UIPartyManager singleton. A
 * click asks it to move the member between bench and party and then reloads the whole screen.
 * Select writes a status text only when handed this slot's own member.
 */
using UnityEngine;

namespace Game.UI {
public class UIPartyManagementIcon : MonoBehaviour {
	private void Awake () {
		this.m_button = base.GetComponent<UIMultiSpriteImageButton>();
	}
	
	private void OnDisable () {
		// Clears the manager's selection if the slot is disabled while hovered, doing what
		// OnHover(false) would have done.
		if (this.m_hovered) {
            UISingletonHudWindow<UIPartyManager>.Instance.DeselectCharacter(this.m_currentPartyMember);
		}
	}
	
	private void OnClick () {
		if (this.m_currentPartyMember == null) {
			return;
		}
		if (this.isRoster) {
            // Members inactive on an adventure are not moved; a message box naming them is shown
            // instead.
            if (this.m_currentPartyMember.MemberStatus == Game.GameData.PartyMemberStatus.InactiveOnAdventure) {
                UIWindowManager.ShowMessageBox(UIMessageBox.ButtonStyle.Ok, GuiStringTable.GetText(873), GuiStringTable.Format(896, this.m_currentPartyMember.Name, string.Empty));
            } else {
                // Adding is ignored when the active party already holds
                // MaxEffectivePrimaryPartyMembers.
                if (UISingletonHudWindow<UIPartyManager>.Instance.Party.ActiveChildCount < PartyManager.MaxEffectivePrimaryPartyMembers) {
                    UISingletonHudWindow<UIPartyManager>.Instance.PartyCharacter(this.m_currentPartyMember);
                }
            }
        } else {
            // On the party side, anyone except the player character can be benched.
            if (!this.m_currentPartyMember.IsPlayer) {
                UISingletonHudWindow<UIPartyManager>.Instance.BenchCharacter(this.m_currentPartyMember);
            }
        }
        // Reloads after every click on a filled slot, even when nothing was moved.
        UISingletonHudWindow<UIPartyManager>.Instance.Reload();
	}
	
	public void SetPartyMember (PartyMemberData member) {
		this.m_currentPartyMember = member;
        // Alpha 0 hides the portrait of an empty slot without deactivating the object.
        this.Portrait.alpha = (member == null) ? 0f : 1f;
		if (member != null) {
            // Any size other than Small uses the large portrait.
            this.Portrait.mainTexture = (this.PartyIconSize != IconSize.Small) ? member.LargePortrait : member.SmallPortrait;
		}
		if (member == null) {
			this.m_button.SetEnabled(false);
		} else if (!this.isRoster && this.m_currentPartyMember != null && this.m_currentPartyMember.IsPlayer) {
			this.m_button.SetEnabled(false);
		} else if (this.isRoster && this.m_currentPartyMember.MemberStatus == Game.GameData.PartyMemberStatus.InactiveOnAdventure) {
			this.m_button.SetEnabled(true);
		}
		else {
			this.m_button.SetEnabled(true);
		}
	}
	
	private void OnHover (bool over) {
		this.m_hovered = over;
		if (over) {
            UISingletonHudWindow<UIPartyManager>.Instance.SelectCharacter(this.m_currentPartyMember);
		} else {
            UISingletonHudWindow<UIPartyManager>.Instance.DeselectCharacter(this.m_currentPartyMember);
		}
	}

    public void Select(PartyMemberData partyMember) {
        // Only the slot holding this member changes its label; the string chosen depends on the
        // side and the member's status, and is given the member's gender.
        if (this.m_currentPartyMember == partyMember && partyMember != null) {
            if (this.isRoster) {
                if (partyMember.MemberStatus == Game.GameData.PartyMemberStatus.InactiveOnAdventure) {
                    this.StatusLabel.text = GuiStringTable.GetText(709, partyMember.Gender);
                } else {
                    this.StatusLabel.text = GuiStringTable.GetText(403, partyMember.Gender);
                }
            } else {
                this.StatusLabel.text = GuiStringTable.GetText(400, partyMember.Gender);
            }
        }
    }

    public enum IconSize {
        Large,
        Small,
    }

    public IconSize PartyIconSize = IconSize.Small;
	public UITexture Portrait;
	public UnityEngine.Collider Collider;
	public TMPro.TextMeshPro StatusLabel;
	public bool isRoster;
	private UIMultiSpriteImageButton m_button;
    private PartyMemberData m_currentPartyMember;
	private bool m_hovered;
}
}
