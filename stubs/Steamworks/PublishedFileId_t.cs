// Stand-in for the storefront's Steamworks.PublishedFileId_t: the ID of a published item.

namespace Steamworks
{
	public struct PublishedFileId_t
	{
	}
}
