// Stand-in for the storefront's SteamManager: the storefront never runs here, so the game acts as a copy without it.
public class SteamManager
{
	public static bool Initialized
	{
		get { return false; }
	}

	public static bool AppUsesSteam
	{
		get { return false; }
	}
}
