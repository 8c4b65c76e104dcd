// Stand-in for the text mesh library's FontStyles: the style flags of a text.
using UnityEngine;

namespace TMPro
{
	public enum FontStyles
	{
	}
}
