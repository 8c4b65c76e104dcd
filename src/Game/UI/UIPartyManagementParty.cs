/*
 * Rebuilds the active party row from the UIPartyManager singleton. It clears the clones, adds an
 * icon for each active primary member not waiting to be benched, then adds one for each member
 * waiting to join. The row therefore shows the party as it will be once the pending moves apply.
 */
using Game.GameData;
using Onyx;

namespace Game.UI {
public class UIPartyManagementParty : UIPopulator {
    public void Reload() {
        this.Populate(0);

        var partyMembers = UISingletonHudWindow<UIPartyManager>.Instance.GetActivePrimaryPartyMembers();
        foreach (PartyMemberData member in partyMembers) {
            if (member == null) {
                continue;
            }

            if (UISingletonHudWindow<UIPartyManager>.Instance.PendingToBench.Contains(member)) {
                continue;
            }

            var clone = this.ActivateClone<UIPartyManagementIcon>();
            clone.SetPartyMember(member);
        }

		for (int i = 0; i < UISingletonHudWindow<UIPartyManager>.Instance.PendingToParty.Count; ++i) {
            PartyMemberData member = UISingletonHudWindow<UIPartyManager>.Instance.PendingToParty[i];
			if (member == null) {
				continue;
			}
            
			var clone = this.ActivateClone<UIPartyManagementIcon>();
            clone.SetPartyMember(member);
		}

        // Read after the icons are made, so pending moves count; for example, 3 active, 1 pending
        // to bench and 1 pending to join gives 3 over the maximum.
        this.PartyCount.text = IntUtils.ToStringLocal(ActiveChildCount) + "/" + IntUtils.ToStringLocal(PartyManager.MaxEffectivePrimaryPartyMembers);
    }
    public TMPro.TextMeshPro PartyCount;
}
}
