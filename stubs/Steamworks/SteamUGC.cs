// Stand-in for the storefront's Steamworks.SteamUGC: user-made content; nothing is uploaded or subscribed.

namespace Steamworks
{
	public static class SteamUGC
	{
	}
}
