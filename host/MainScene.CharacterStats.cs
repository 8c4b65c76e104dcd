using Game;
using UnityEngine;

namespace Host
{
	public partial class MainScene
	{
		/// <summary>
		/// A tripwire hidden 5 m from the player, easy enough for the player to find from where it
		/// stands.
		/// </summary>
		public Detectable Tripwire { get; private set; }

		/// <summary>
		/// A cache hidden 5 m behind the player, too well hidden to be found from there.
		/// </summary>
		public Detectable HiddenCache { get; private set; }

		/// <summary>
		/// The encounter the wolf belongs to; starting it brings the wolf up to its progression.
		/// </summary>
		public Encounter WolfEncounter { get; private set; }

		partial void BuildCharacterStatsParts()
		{
			Tripwire = AddDetectable("Tripwire", new Vector3(0f, 0f, 5f), 4);
			HiddenCache = AddDetectable("Hidden Cache", new Vector3(0f, 0f, -5f), 8);
			WolfEncounter = new GameObject("Wolf Encounter").AddComponent<Encounter>();
			WolfEncounter.Creatures.Add(Hostile);
			m_started.Add("encounter 'Wolf Encounter' with " + WolfEncounter.Creatures.Count + " creature");
		}

		private Detectable AddDetectable(string name, Vector3 position, int difficulty)
		{
			var hidden = new GameObject(name);
			hidden.SetActive(false);
			hidden.transform.position = position;
			Detectable detectable = hidden.AddComponent<Detectable>();
			SetField(detectable, "m_difficulty", difficulty);
			hidden.SetActive(true);
			m_started.Add("hidden object '" + name + "' (detection difficulty " + difficulty + ")");
			return detectable;
		}
	}
}
