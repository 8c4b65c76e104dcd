// Stand-in for the ocean plug-in's Ceto.WaveOverlay: an overlay on the ocean surface, held and passed on only.
namespace Ceto
{
	public class WaveOverlay
	{
	}
}
