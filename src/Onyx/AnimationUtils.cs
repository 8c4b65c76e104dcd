using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// Helpers for a character's animation parts.
  /// </summary>
  public static class AnimationUtils
  {
    /// <summary>
    /// The Animator on the object itself, else the first one below it.
    /// </summary>
    public static Animator GetAnimator(GameObject obj)
    {
      if (obj == null)
      {
        return null;
      }
      Animator animator = obj.GetComponent<Animator>();
      return animator != null ? animator : obj.GetComponentInChildren<Animator>();
    }
  }
}
