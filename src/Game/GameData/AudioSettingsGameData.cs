using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The game's audio settings, such as the parameters ability sounds are driven by.
	/// </summary>
	public class AudioSettingsGameData : GameDataObject
	{
		public const string DataTypeID = "70c90de9-ca5d-49e2-97ea-cc0636f33d74";
		public const string BundleName = "global";

		public AudioSettingsGameData() {}

		/// <summary>
		/// Lazily created shared placeholder used when the settings are missing; it is not
		/// thread-safe.
		/// </summary>
		public static AudioSettingsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AudioSettingsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AbilityAudioComponent AbilityAudioComponent { get; private set; }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AbilityAudioComponent = GetComponent(typeof(AbilityAudioComponent)) as AbilityAudioComponent;
			if (AbilityAudioComponent == null) AbilityAudioComponent = Game.GameData.AbilityAudioComponent.Empty;
		}

		private static AudioSettingsGameData s_empty = null;
	}
}
