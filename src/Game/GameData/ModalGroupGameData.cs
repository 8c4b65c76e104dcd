/*
 * Exposes a modal group record's MustBeActive flag through the ModalGroupComponent that
 * AssignComponentLinks attaches. Empty is a lazily built shared record.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ModalGroupGameData : GameDataObject
	{
		public const string DataTypeID = "ae07a394-70a6-4540-8e18-a57c33343cdb";
		public const string BundleName = "abilities";

		public ModalGroupGameData() {}

		public static ModalGroupGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ModalGroupGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ModalGroupComponent ModalGroupComponent { get; private set; }

		public bool MustBeActive { get { return ModalGroupComponent.MustBeActive; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			ModalGroupComponent = GetComponent(typeof(ModalGroupComponent)) as ModalGroupComponent;
			// Without a component, the shared empty one is used, so MustBeActive reads false
			// instead of throwing.
			if (ModalGroupComponent == null) ModalGroupComponent = Game.GameData.ModalGroupComponent.Empty;
		}

		private static ModalGroupGameData s_empty = null;
	}
}
