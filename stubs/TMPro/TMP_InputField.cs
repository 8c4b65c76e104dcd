// Stand-in for the text mesh library's TMP_InputField: a text entry field; it keeps its text and raises its events.
using UnityEngine;

namespace TMPro
{
	public class TMP_InputField : MonoBehaviour
	{
	}
}
