namespace Game
{
	/// <summary>
	/// What is known of one piece of content the player made or fetched: where it came from and
	/// whether its file is loaded.
	/// </summary>
	public class UserGeneratedContentMetadata
	{
		public enum Status
		{
			Local,
			MetadataOnly,
			LoadedFromSteamUGC
		}

		public Status LoadedStatus = Status.Local;

		/// <summary>
		/// The content's ID on the storefront; 0 for content that was never published.
		/// </summary>
		public ulong SteamItemID;

		public string AbsolutePath = string.Empty;

		/// <summary>
		/// Offers the content for upload to the storefront. The storefront is not running, so
		/// nothing is uploaded.
		/// </summary>
		public bool QueryToUploadToSteam()
		{
			return SteamManager.Initialized && SteamManager.AppUsesSteam;
		}
	}
}
