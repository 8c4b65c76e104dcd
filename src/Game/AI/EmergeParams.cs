/*
 * AI parameters holding only an animation variation index, which is zero after construction and
 * after Reset and is shown in the debug text.
 */
using UnityEngine;


using Onyx;


namespace Game.AI
{
    public class EmergeParams : AIParams
    {
        public EmergeParams()
        {
            AnimVariation = 0;
        }
        public override void Reset()
        {
            AnimVariation = 0;
            base.Reset();
        }

        public int AnimVariation;

        // Debugging
        public override string GetDebugText() { return "Emerge (Variation " + AnimVariation + ")"; }
    }
}
