// Stand-in for the text mesh library's TextMeshPro: a text component in the world or interface.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : TMP_Text
	{
	}
}
