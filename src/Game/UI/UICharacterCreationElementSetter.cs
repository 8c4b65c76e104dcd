/*
 * Base for clickable character creation elements: a click calls the subclass's Set, and
 * SetIfUndefined does nothing unless overridden.
 */
using UnityEngine;
using Onyx;

namespace Game.UI
{
    public abstract class UICharacterCreationElementSetter : UICharacterCreationElement
    {
        private void OnClick()
        {
            Set();
        }
        public abstract void Set();
        public virtual void SetIfUndefined()
        {

        }
    }
}
