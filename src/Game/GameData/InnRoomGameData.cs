using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A room an inn rents out: its price, the rest bonus it gives and when it is offered.
	/// </summary>
	public class InnRoomGameData : GameDataObject
	{
		public const string DataTypeID = "185c3a58-7788-4dc8-87bf-e5fa2525fe9a";
		public const string BundleName = "items";

		public InnRoomGameData() {}

		public static InnRoomGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new InnRoomGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public InnRoomComponent InnRoomComponent { get; private set; }

		public int DisplayName { get { return InnRoomComponent.DisplayName; } }
		public int Cost { get { return InnRoomComponent.Cost; } }
		public StatusEffectGameData RestBonus { get { return InnRoomComponent.RestBonus; } }
		public Guid RestBonusID { get { return InnRoomComponent.RestBonusID; } }
		public PrerequisiteData VisibilityConditional { get { return InnRoomComponent.VisibilityConditional; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			InnRoomComponent = GetComponent(typeof(InnRoomComponent)) as InnRoomComponent;
			if (InnRoomComponent == null) InnRoomComponent = Game.GameData.InnRoomComponent.Empty;
		}

		/// <summary>
		/// The room's price at this inn, its cost times the vendor's inn rate, rounded.
		/// </summary>
		public int GetCost(Inn inn)
		{
			return Mathf.RoundToInt(Cost * inn.GetCostMultiplier());
		}

		/// <summary>
		/// Whether the room is offered to the player.
		/// </summary>
		public bool CanSee()
		{
			GameObject player = GameState.PlayerCharacter != null ? GameState.PlayerCharacter.gameObject : null;
			return Prerequisites.PassesPrerequisites(player, player, player, VisibilityConditional);
		}

		private static InnRoomGameData s_empty = null;
	}
}
