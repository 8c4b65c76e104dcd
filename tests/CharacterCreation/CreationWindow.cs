using System;
using System.Linq;
using Game;
using Game.GameData;
using Game.UI;
using Host;
using Onyx;
using TMPro;
using UnityEngine;

namespace Tests.CharacterCreationJobs
{
	/// <summary>
	/// The start scene with its character creation window opened on the player character, driven
	/// as the player drives it: clicks delivered as the widget kit delivers them, typing, and the
	/// window's Next and Back buttons.
	/// </summary>
	internal sealed class CreationWindow
	{
		public static readonly Guid WizardID = new Guid("b6aa8090-1b30-5b2c-a228-9d28eb4a996b");
		public static readonly Guid FighterID = new Guid("3ab8f1b0-f5c4-5361-bfd6-330108383446");
		public static readonly Guid ForestElfID = new Guid("5831edac-03b3-561c-96af-c1112a321c35");
		public static readonly Guid SnowElfID = new Guid("2aa8ad43-91c4-51a6-9527-5a335b288f4a");

		public MainScene Scene { get; private set; }

		public UICharacterCreationManager Window
		{
			get { return Scene.UI.CharacterCreation; }
		}

		public CharacterCreationCharacter Character
		{
			get { return Window.ActiveCharacter; }
		}

		public UICharacterCreationController Step
		{
			get { return Window.GetCurrentController(); }
		}

		public static CreationWindow Open(MainScene scene = null, UICharacterCreationManager.CharacterCreationType creationType = UICharacterCreationManager.CharacterCreationType.NewCharacter)
		{
			var window = new CreationWindow { Scene = scene ?? MainScene.Build() };
			window.Scene.OpenCharacterCreation(creationType);
			window.Scene.Run(2);
			return window;
		}

		public static T Data<T>(Guid id) where T : GameDataObject
		{
			return ResourceManager.GetGameDataObject<T>(id);
		}

		/// <summary>
		/// The shown object of that name under root (the current step when none is given).
		/// </summary>
		public GameObject Find(string name, Component root = null)
		{
			GameObject found = (root ?? Step).GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go.name == name);
			if (found == null)
			{
				throw new InvalidOperationException("No shown object '" + name + "' under '" + (root ?? Step).name + "'.");
			}
			return found;
		}

		/// <summary>
		/// The shown button whose label reads text.
		/// </summary>
		public GameObject Button(string text, Component root = null)
		{
			return (root ?? Step).GetComponentsInChildren<TMP_Text>().First(label => label.name == "Label" && label.text == text).transform.parent.gameObject;
		}

		public string Text(string name, Component root = null)
		{
			return Find(name, root).GetComponent<TMP_Text>().text;
		}

		public void Click(GameObject target)
		{
			UICamera.Notify(target, "OnClick", null);
			Scene.Run(1);
		}

		public void Click(string buttonText, Component root = null)
		{
			Click(Button(buttonText, root));
		}

		public void Next()
		{
			Click(Find("Next", Window.Window.transform));
		}

		public void Back()
		{
			Click(Find("Back", Window.Window.transform));
		}

		public void NextTo(UICharacterCreationController.ControllerType type)
		{
			for (int i = 0; i < 12 && Window.GetCurrentControllerType() != type; i++)
			{
				Next();
			}
		}

		public void Type(string text)
		{
			Step.GetComponentInChildren<TMP_InputField>().text = text;
		}

		/// <summary>
		/// Picks the race, its first subrace, the culture and background, and the class, moving on
		/// to the step after the class.
		/// </summary>
		public void Pick(string race, string culture, string background, string characterClass)
		{
			Click(race);
			Next();
			Click(culture);
			Click(background);
			Next();
			Click(characterClass);
			Next();
		}
	}
}
