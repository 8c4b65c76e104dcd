/*
 * Serializable record holding a ColliderIconType and two string sprite fields, Icon and
 * IconActive, both tagged with the same atlas attribute.
 */
using System;
using UnityEngine;
using OEIFormats;
using OEIFormats.FlowCharts;

namespace Game
{
    [Serializable]
    public class ColliderIconData
    {
        public ColliderIconType Type;
        [SpriteProperty("Assets/GUI/TransitionIcons/TransitionIconsAtlas.prefab")]
        public string Icon;
        [SpriteProperty("Assets/GUI/TransitionIcons/TransitionIconsAtlas.prefab")]
        public string IconActive;
    }
}
