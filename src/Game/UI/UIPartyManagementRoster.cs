/*
 * Rebuilds the roster from the UIPartyManager singleton, as the party row's mirror. It clears the
 * clones, lists inactive primary members that are not waiting to join the party, then appends
 * members waiting to be benched. This way the roster already reflects pending moves before they
 * apply.
 */
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.UI {
public class UIPartyManagementRoster : UIPopulator {
    public void Reload() {
        this.Populate(0);

        IList<PartyMemberData> datas = UISingletonHudWindow<UIPartyManager>.Instance.GetPartyMembersOfInactiveStatus();
        foreach (PartyMemberData member in datas) {
            // Only primary members are listed here; null entries are skipped.
            if (member == null || member.MemberType != PartyMemberType.Primary) {
                continue;
            }

            if (UISingletonHudWindow<UIPartyManager>.Instance.PendingToParty.Contains(member)) {
                continue;
            }
            
			var clone = this.ActivateClone<UIPartyManagementIcon>();
            clone.gameObject.SetActive(true);
            clone.SetPartyMember(member);
        }
        
		// Members pending to the bench are appended after the inactive ones without a type check.
		for (int i = 0; i < UISingletonHudWindow<UIPartyManager>.Instance.PendingToBench.Count; ++i) {
            PartyMemberData member = UISingletonHudWindow<UIPartyManager>.Instance.PendingToBench[i];
			if (member == null) {
				continue;
			}

			var clone = this.ActivateClone<UIPartyManagementIcon>();
            clone.gameObject.SetActive(true);
            clone.SetPartyMember(member);
        }
    }

    public UIPartyManagementIcon RootObject;
}
}
