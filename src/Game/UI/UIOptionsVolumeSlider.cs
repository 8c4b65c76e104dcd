/*
 * Tags a required UIPuckSlider with a GameAudioManager sound category.
 */
using UnityEngine;

namespace Game.UI {
[RequireComponent(typeof(UIPuckSlider))]
public class UIOptionsVolumeSlider : MonoBehaviour {
    public GameAudioManager.SoundCategory Category;
}
}
