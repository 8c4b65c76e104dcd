/*
 * Opens character creation, runs 30 frames and checks that the window is on its race step. The
 * race labels must match the valid races of CharacterProgressionGameData in order, and no errors
 * may be logged.
 */
using System.Collections.Generic;
using System.Linq;
using Game.GameData;
using Game.UI;
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.UI
{
	public class CharacterCreationTests
	{
		[Fact]
		public void WindowOpensOnThePlayerAndShowsTheRacesOfTheGameData()
		{
			using (var log = new ErrorLog())
			{
				MainScene scene = MainScene.Build();
				scene.OpenCharacterCreation();
				scene.Run(30);

				UICharacterCreationManager window = scene.UI.CharacterCreation;
				Assert.True(window.WindowActive());
				Assert.Equal(UICharacterCreationController.ControllerType.Cre_Race, window.GetCurrentControllerType());
				List<string> expected = CharacterProgressionGameData.Instance.CharacterCreationValidRaces.Select(race => race.GetDisplayName()).ToList();
				List<string> shown = window.GetCurrentController().GetComponentsInChildren<UICharacterCreationRaceSetter>()
					.Select(setter => setter.transform.Find("Label").GetComponent<TextMeshPro>().text).ToList();
				// At least six races are required so that an empty or short race list cannot pass
				// by matching an equally short window.
				Assert.True(expected.Count >= 6);
				Assert.Equal(expected, shown);
				Assert.Empty(log.Errors);
			}
		}
	}
}
