/*
 * Keeps a static list of every live tooltip and lets any code set or clear the text on all of them
 * at once. Awake creates the list on first use, registers the instance and finds its label and any
 * draggable panel above it; OnDestroy unregisters it. Show and Hide reset the parent panel's
 * position both before and after changing the text. Disabling any one tooltip clears all of them.
 */
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI {
public class UIOptionsTooltip : MonoBehaviour {
    private void OnDisable() {
        // Show is static, so disabling one tooltip empties the text on every registered tooltip,
        // not only this one.
        Show(string.Empty);
    }

    private void Awake() {
        m_DraggableParent = GetComponentInParent<UIDraggablePanel>();
        if (s_Instances == null) {
            s_Instances = new List<UIOptionsTooltip>();
        }
        // Falls back to a TextMeshPro on the same GameObject when none was assigned.
        if (Label == null) {
            Label = GetComponent<TMPro.TextMeshPro>();
        }
        if (Label) {
            Label.text = string.Empty;
        }
        s_Instances.Add(this);
    }

    private void OnDestroy() {
        if (s_Instances != null) {
            s_Instances.Remove(this);
        }
        ComponentUtils.NullOutObjectReferences(this);
    }

    public static void Show(string message) {
        if (s_Instances != null) {
            foreach (UIOptionsTooltip optionTooltip in s_Instances) {
                // Labels already showing this message are left alone, so their panel position is
                // not reset again.
                if (message == optionTooltip.Label.text) {
                    continue;
                }
                if (optionTooltip.m_DraggableParent != null) {
                    optionTooltip.m_DraggableParent.ResetPosition();
                }
                optionTooltip.Label.text = message;
                if (optionTooltip.m_DraggableParent != null) {
                    optionTooltip.m_DraggableParent.ResetPosition();
                }
            }
        }
    }

    /// <summary>
    /// Unlike Show, clears every label and resets panels even when the text is already empty.
    /// </summary>
    public static void Hide() {
        if (s_Instances != null) {
            foreach (UIOptionsTooltip optionTooltip in s_Instances) {
                if (optionTooltip.m_DraggableParent != null) {
                    optionTooltip.m_DraggableParent.ResetPosition();
                }
                optionTooltip.Label.text = string.Empty;
                if (optionTooltip.m_DraggableParent != null) {
                    optionTooltip.m_DraggableParent.ResetPosition();
                }
            }
        }
    }
    
    public TMPro.TextMeshPro Label;
    private UIDraggablePanel m_DraggableParent;

    private static List<UIOptionsTooltip> s_Instances;
}
}
