// Stand-in for the text mesh library's TextMeshPro: a text component in the world or interface.
namespace TMPro
{
	public class TextMeshPro : TMP_Text
	{
	}
}
