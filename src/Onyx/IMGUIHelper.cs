using System.Collections.Generic;
using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// Immediate mode GUI helper.
  /// </summary>
  public class IMGUIHelper : SingletonBehavior<IMGUIHelper>
  {
    private List<Rect> m_windowRects = new List<Rect>();

    /// <summary>
    /// Creates a GUI window.
    /// This method is a wrapper around UnityEngine.GUI.Window, but adds itself to a registry
    /// for hit testing later during update.
    /// </summary>
    /// <returns>The window.</returns>
    /// <param name="id">Window Id.</param>
    /// <param name="clientRect">Client rect.</param>
    /// <param name="func">GUI draw function.</param>
    /// <param name="content">GUI content.</param>
    public Rect Window(int id, Rect clientRect, GUI.WindowFunction func, GUIContent content)
    {
      // Rects are gathered each OnGUI pass and cleared in LateUpdate. Hit tests in Update see the
      // previous frame's windows.
      m_windowRects.Add(clientRect);
      return GUI.Window(id, clientRect, func, content);
    }

    /// <summary>
    /// Tests whether a given point overlaps any of the client rects created
    /// by helper Window(..) method.
    /// </summary>
    /// <returns><c>true</c> if it overlaps a client rect, <c>false</c> otherwise.</returns>
    /// <param name="screen">Screen point.</param>
    public bool IsScreenPointOverWindow(Vector2 screen)
    {
      // Screen space has y pointing up, while GUI rects have y pointing down, so the point is
      // flipped before testing.
      screen.y = UnityEngine.Screen.height - screen.y;
      foreach (Rect window in m_windowRects)
      {
        if (window.Contains(screen))
          return true;
      }
      return false;
    }

    protected override void OnyxLateUpdate()
    {
      base.OnyxLateUpdate();
      m_windowRects.Clear();
    }
  } // IMGUIHelper
} // namespace
