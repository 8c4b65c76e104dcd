// Stand-in for the UI widget kit's UIEventListener: hands the clicks, hovers and drags its object receives to delegates.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
}
