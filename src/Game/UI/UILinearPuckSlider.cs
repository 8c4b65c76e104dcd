/*
 * Places notches evenly along local x from PuckMin to PuckMax and maps the mouse position back to
 * a notch index.
 */
using UnityEngine;

namespace Game.UI
{
    public class UILinearPuckSlider : UIPuckSlider
    {
        public float PuckMin;
        public float PuckMax;

        /// <summary>
        /// Pixel Range from Center to Center of endpoint notches.
        /// </summary>
        public float PixelRange { get { return PuckMax - PuckMin; } }

        float NotchSize { get { return PixelRange / (Range - 1); } }

        protected override Vector2 GetPuckPosition(int setting)
        {
            return new Vector2(PuckMin + setting * NotchSize, Puck.transform.localPosition.y);
        }

        protected override int GetSettingByMousePosition()
        {
            var camera = InGameUIManager.NGUICamera;
            var locPos = transform.worldToLocalMatrix.MultiplyPoint3x4(camera.ScreenToWorldPoint(GameInput.MousePosition));

            // Rounds to the nearest notch. For example, with PuckMin 0, PuckMax 100 and Range 5,
            // NotchSize is 25, so x=40 gives floor(27.5/25)+1 = 2. Results can fall outside
            // 0..Range-1.
            return Mathf.FloorToInt((locPos.x - PuckMin - (NotchSize / 2.0f)) / NotchSize) + 1;
        }
    }
}
