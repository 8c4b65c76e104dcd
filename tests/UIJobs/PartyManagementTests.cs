/*
 * Checks the party management window. Clicking a roster icon moves that member into the party,
 * clicking a party icon moves them out, and a member away on an adventure is refused with a
 * message. ApplyChanges commits the new statuses. Companions are built by hand and registered with
 * the party manager, and their icons are found by hovering each one and checking which member the
 * window selects.
 */
using System.Linq;
using Game;
using Game.GameData;
using Game.UI;
using Host;
using UnityEngine;
using Xunit;

namespace Tests.UIJobs
{
	public class PartyManagementTests
	{
		/// <summary>
		/// Adds every component while the object is inactive, so none of them wakes before the
		/// stats ID is set. It then reactivates the object, registers it as a primary member and
		/// sets its status. Internal so other test classes can reuse it.
		/// </summary>
		internal static GameObject Companion(string name, PartyMemberStatus status)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			CharacterStatsMutable stats = go.AddComponent<CharacterStatsMutable>();
			stats.CharacterStatsData.ID = MainScene.PlayerStatsID;
			go.AddComponent<AIController>();
			go.AddComponent<PartyMember>();
			go.SetActive(true);
			stats.SetName(name);
			PartyManager.Instance.AddPartyMember(go.GetComponent<PartyMember>(), PartyMemberType.Primary);
			PartyManager.Instance.SetPartyMemberStatus(go, status);
			return go;
		}

		/// <summary>
		/// The icon of the column that shows the member, found as the player finds it: by hovering.
		/// </summary>
		private static GameObject Icon(UIPopulator column, GameObject member)
		{
			PartyMemberData data = PartyManager.Instance.GetPartyMemberData(member);
			// Iterates a copy of the active children and undoes each hover before trying the next,
			// so the selection reflects only the current icon. Returns null if no icon shows the
			// member.
			foreach (GameObject icon in column.ActiveChildren.ToList())
			{
				UICamera.Notify(icon, "OnHover", true);
				bool found = UIPartyManager.Instance.SelectedCharacter == data;
				UICamera.Notify(icon, "OnHover", false);
				if (found)
				{
					return icon;
				}
			}
			return null;
		}

		[Fact]
		public void RosterClicksJoinPartyClicksBenchAndAwayMembersGetAMessage()
		{
			MainScene scene = MainScene.Build();
			Companion("Edra", PartyMemberStatus.Active);
			GameObject bram = Companion("Bram", PartyMemberStatus.Active);
			GameObject cole = Companion("Cole", PartyMemberStatus.Inactive);
			GameObject dara = Companion("Dara", PartyMemberStatus.InactiveOnAdventure);
			GameObject gus = Companion("Gus", PartyMemberStatus.Inactive);
			GameObject hal = Companion("Hal", PartyMemberStatus.Inactive);
			scene.Run(1);
			UIPartyManager window = scene.UI.PartyManagement;
			window.ShowWindow();
			scene.Run(1);
			// The player, Edra and Bram start active: 3 against a cap of 5.
			Assert.Equal("3/5", window.Party.PartyCount.text);

			// Cole and Gus fill the party to 5 of 5; Hal's click comes at the cap and is refused,
			// which is why Hal is still inactive after ApplyChanges.
			UICamera.Notify(Icon(window.Roster, cole), "OnClick", null);
			Assert.Equal("4/5", window.Party.PartyCount.text);
			UICamera.Notify(Icon(window.Roster, gus), "OnClick", null);
			UICamera.Notify(Icon(window.Roster, hal), "OnClick", null);
			Assert.Equal("5/5", window.Party.PartyCount.text);
			// Dara is away on an adventure, so her click only opens a message and her icon is
			// labelled On Adventure.
			UICamera.Notify(Icon(window.Roster, dara), "OnClick", null);
			Assert.Equal("Dara is away on an adventure.", UIWindowManager.Instance.GetComponentInChildren<UIMessageBox>().Message);
			Assert.Equal("On Adventure", Icon(window.Roster, dara).GetComponent<UIPartyManagementIcon>().StatusLabel.text);
			// The player's click leaves the player in the party; only Bram leaves, bringing the
			// count to 4/5.
			UICamera.Notify(Icon(window.Party, scene.PlayerCharacter), "OnClick", null);
			UICamera.Notify(Icon(window.Party, bram), "OnClick", null);
			Assert.Equal("4/5", window.Party.PartyCount.text);
			Assert.Equal(3, window.Roster.ActiveChildCount);

			// Moves are only staged in the window; ApplyChanges is what makes the party manager
			// report the new statuses.
			window.ApplyChanges();
			Assert.Equal(new[] { PartyMemberStatus.Active, PartyMemberStatus.Inactive, PartyMemberStatus.Inactive, PartyMemberStatus.Active },
				new[] { cole, hal, bram, scene.PlayerCharacter }.Select(PartyManager.Instance.GetPartyMemberStatus));
		}
	}
}
