/*
 * Runs the confirmation dialogs for binding and unbinding soul-bound equipment. Binding checks
 * that the target may take the item and collects the target's classes that the item can bind to.
 * It then reports failure, asks to confirm a single class, or opens a selector window. The
 * selector's choice comes back through OnSelectedBindClass, which reads the item and target parked
 * in the static fields. The bind or unbind itself happens only if the player answers yes in a
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.UI
{
	public static class UISoulbindMessages
	{
		/// <summary>
		/// These hold the pending item and target only from the moment the class selector opens
		/// until its callback runs; both are cleared after the callback and at the start of each
		/// TryBind.
		/// </summary>
		private static Soulbind s_soulbind;
		private static GameObject s_target;

		public static void TryUnbind(Soulbind soulbind)
		{
			// An unbound item, or one with no equippable, shows no dialog.
			if (soulbind.IsBound)
			{
				var equipable = soulbind.Equippable;
				if (equipable == null)
					return;

				var msgBox = UIWindowManager.ShowMessageBox(UIMessageBox.ButtonStyle.YesNo, string.Empty,
					GuiStringTable.Format(2033, soulbind.GetBoundCharacterName(), IDisplayNameUtilities.GetName(equipable)));
				msgBox.OnDialogEnd += (UIMessageBox.Result result, UIMessageBox sender) =>
				{
					// Affirmative
					if (result == UIMessageBox.Result.Affirmative)
						soulbind.Unbind();
				};
			}
		}

		public static void TryBind(Equippable item, GameObject target)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			s_soulbind = null;
			s_target = null;

			var soulbind = item.Soulbind;
			if (!soulbind.IsBound)
			{
				var stats = target.GetComponent<CharacterStats>();
				if (!stats)
					return;

				// A paperdoll target passes this check even when its stats are not the player
				// character's.
				if (item.RestrictedToPlayer && stats != GameState.PlayerCharacter.Stats && !Paperdoll.IsObjectPaperdoll(target))
				{
					UIWindowManager.ShowMessageBox(UIMessageBox.ButtonStyle.Ok, string.Empty, GuiStringTable.GetText(4617));
					return;
				}

                if (!ScriptManager.EvaluateExpression(soulbind.GameData.BindConditions, target))
				{
                    UIWindowManager.ShowMessageBox(UIMessageBox.ButtonStyle.Ok, string.Empty, GuiStringTable.Format(5000, IDisplayNameUtilities.GetName(item), IDisplayNameUtilities.GetName(stats)));
					return;
				}

				var classes = new List<GameData.CharacterClassGameData>();
				foreach (var kvp in stats.GetAllClassLevelData())
				{
					// A class counts only if its data is set, the item permits that class, and the
					// character's entry for it reports having the class.
					if (!Onyx.DataObject.IsNullOrEmpty(kvp.Key) && soulbind.CanBindClass(kvp.Key) && kvp.Value.HasClass())
						classes.Add(kvp.Key);
				}

				if (classes.Count == 0)
				{
					UIWindowManager.ShowMessageBox(UIMessageBox.ButtonStyle.Ok, string.Empty, GuiStringTable.Format(2035, soulbind.GameData.GetBindableClassesString()));
					return;
				}
				else if (classes.Count == 1)
				{
					// There is only one class; bind to that
					var classData = classes[0];
					TryBindClass(soulbind, target, classData);
					return;
				}
				else
				{
				    s_soulbind = soulbind;
				    s_target = target;

				    UISingletonHudWindow<UISelectorWindow>.Instance.Set(classes.Cast<IDisplayName>(), GuiStringTable.GetText(2030),
				        GuiStringTable.Format(3061, IDisplayNameUtilities.GetName(item), IDisplayNameUtilities.GetName(stats)));
				    // The callback is subscribed each time the selector opens; it clears the
				    // parked fields whether or not a class was chosen.
				    UISingletonHudWindow<UISelectorWindow>.Instance.Callback.Subscribe(OnSelectedBindClass);
				    UISingletonHudWindow<UISelectorWindow>.Instance.ShowWindow();
				}
		    }
		}

		private static void OnSelectedBindClass(IDisplayName selected)
		{
            // If cancel was not selected
            if (selected != null)
			{
                var cls = (GameData.CharacterClassGameData)selected;
			    TryBindClass(s_soulbind, s_target, cls);
			}
		    s_soulbind = null;
		    s_target = null;
		}

		private static void TryBindClass(Soulbind soulbind, GameObject target, GameData.CharacterClassGameData classData)
		{
            var msgBox = UIWindowManager.ShowMessageBox(UIMessageBox.ButtonStyle.YesNo, GuiStringTable.GetText(2030),
				GuiStringTable.Format(2032, IDisplayNameUtilities.GetName(soulbind.Equippable), CharacterStatsUtility.Name(target), classData.GetDisplayName()));
			msgBox.OnDialogEnd += (UIMessageBox.Result result, UIMessageBox sender) =>
			{
                // Affirmative
                if (result == UIMessageBox.Result.Affirmative)
					soulbind.Bind(target, classData);
			};
		}
	}
}
