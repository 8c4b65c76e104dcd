// Stand-in for the storefront's SteamManager: the storefront never runs here.

public class SteamManager
{
}
