/*
 * Empty component with no fields or methods; adding it only tags a GameObject.
 */
using UnityEngine;

namespace Game.UI {
public class UIOptionsSliderTag : MonoBehaviour {
}
}
