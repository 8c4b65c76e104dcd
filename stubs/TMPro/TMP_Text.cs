// Stand-in for the text mesh library's TMP_Text: the base of the text components; it keeps its text, colour, alpha and style, nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : MonoBehaviour
	{
	}
}
