/*
 * Pushes this object's database string to every options tooltip when the pointer starts hovering;
 * hover end does nothing.
 */
using UnityEngine;

namespace Game.UI {
public class UIOptionsTooltipTrigger : MonoBehaviour {
	private void OnHover (bool over) {
		if (over) {
			UIOptionsTooltip.Show(this.TooltipString.GetText());
		}
	}

    private void OnDestroy() {
        ComponentUtils.NullOutObjectReferences(this);
    }

    public GUIDatabaseString TooltipString;
}
}
