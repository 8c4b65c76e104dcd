// Stand-in for the storefront's Steamworks.SteamUGC: user-made content; the storefront is not running, so nothing is subscribed.
namespace Steamworks
{
	public static class SteamUGC
	{
		/// <summary>
		/// Answers false: not available.
		/// </summary>
		public static bool SubscribeItem(PublishedFileId_t nPublishedFileID)
		{
			return false;
		}
	}
}
