// Stand-in for the ocean plug-in's Ceto.CameraData: per-camera ocean data, held and passed on only.
namespace Ceto
{
	public class CameraData
	{
	}
}
