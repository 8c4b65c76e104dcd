using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// A small helper to track rough progress since it was last manually reset 
  /// (via ResetTimer()).
  /// </summary>
  public class OnScreenStopwatch : OnyxBehavior
  {
    /// <summary>
    /// This accumulates scaled frame time, so pausing through timeScale also pauses it.
    /// </summary>
    private float m_timer = 0.0f;

    protected override void OnyxUpdate()
    {
      base.OnyxUpdate();
      m_timer += Time.deltaTime;
    }

    /// <summary>
    /// Reset the timer to zero.
    /// </summary>
    public void ResetTimer()
    {
      m_timer = 0.0f;
    }
  }
}
