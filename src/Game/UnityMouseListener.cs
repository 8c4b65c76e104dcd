/*
 * Relays Unity's mouse callbacks for this object as OnyxEvent triggers, and ignores the mouse
 * while InGameUIManager reports it over UI. Unity's enter and exit callbacks only set a flag.
 * OnyxUpdate compares IsMouseOver with the previous frame to fire enter, exit and per-frame over
 * events, while down, up and click fire directly from Unity's callbacks.
 */
using Onyx;
using UnityEngine;
using Game.UI;

namespace Game
{
  /// <summary>
  /// Small helper to capture an object's mouse behaviors and call an event.
  /// </summary>
  public class UnityMouseListener : OnyxBehavior
  {
    public readonly OnyxEvent<GameObject> OnMouseDownEvent = new OnyxEvent<GameObject>();
    public readonly OnyxEvent<GameObject> OnMouseEnterEvent = new OnyxEvent<GameObject>();
    public readonly OnyxEvent<GameObject> OnMouseExitEvent = new OnyxEvent<GameObject>();
    public readonly OnyxEvent<GameObject> OnMouseOverEvent = new OnyxEvent<GameObject>();
    public readonly OnyxEvent<GameObject> OnMouseUpEvent = new OnyxEvent<GameObject>();
    public readonly OnyxEvent<GameObject> OnMouseUpAsButtonEvent = new OnyxEvent<GameObject>();

    /// <summary>
    /// Records whether the press began over the object and outside UI, so a click counts only when
    /// both the press and the release were valid.
    /// </summary>
    private bool m_mouseDownWasValid = false;
    private bool m_unityMouseOver = false;
    private bool m_wasMouseOver = false;

    public bool IsMouseOver
    {
      get
      {
        return m_unityMouseOver && !InGameUIManager.MouseOverUI;
      }
    }

    protected override void OnyxUpdate()
    {
      base.OnyxUpdate();

      if (!m_wasMouseOver && IsMouseOver)
      {
        if (OnMouseEnterEvent != null) { OnMouseEnterEvent.Trigger(gameObject); }
      }
      else if (m_wasMouseOver && !IsMouseOver)
      {
        if (OnMouseExitEvent != null) { OnMouseExitEvent.Trigger(gameObject); }
      }
      // Stored after the comparison so the next update sees this frame's state; moving onto UI
      // while over the object counts as an exit.
      m_wasMouseOver = IsMouseOver;

      if (IsMouseOver && OnMouseOverEvent != null)
      {
        OnMouseOverEvent.Trigger(gameObject);
      }
    }

    void OnMouseEnter()
    {
      m_unityMouseOver = true;
    }

    void OnMouseExit()
    {
      m_unityMouseOver = false;
    }

    void OnMouseDown()
    {
      m_mouseDownWasValid = IsMouseOver;
      if (IsMouseOver && OnMouseDownEvent != null) { OnMouseDownEvent.Trigger(gameObject); }
    }

    void OnMouseUp()
    {
      if (IsMouseOver && OnMouseUpEvent != null) { OnMouseUpEvent.Trigger(gameObject); }
    }

    void OnMouseUpAsButton()
    {
      if (m_mouseDownWasValid && IsMouseOver && OnMouseUpAsButtonEvent != null)
      {
        OnMouseUpAsButtonEvent.Trigger(gameObject);
      }
    }
  }
} // namespace
