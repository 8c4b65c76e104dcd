// Stand-in for the maker's formats library: OEIFormats.OEIColor, a colour of four float channels.
namespace OEIFormats
{
	public class OEIColor
	{
		public OEIColor(float a, float r, float g, float b)
		{
			A = a;
			R = r;
			G = g;
			B = b;
		}

		public float A { get; set; }

		public float R { get; set; }

		public float G { get; set; }

		public float B { get; set; }
	}
}
