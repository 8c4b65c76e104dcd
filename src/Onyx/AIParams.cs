using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// The parameters one AI behavior shares among its states: where it goes, what it targets and how
  /// close it must get. Params are pooled with their behavior and Reset before reuse.
  /// </summary>
  public class AIParams
  {
    public virtual bool RequiresLOS
    {
      get { return false; }
    }

    /// <summary>
    /// Whether the behavior keeps its owner counted as in combat.
    /// </summary>
    public virtual bool InCombat
    {
      get { return false; }
    }

    public virtual void Reset()
    {
    }

    /// <summary>
    /// The target object's position when there is one, otherwise the origin.
    /// </summary>
    public virtual Vector3 GetPosition()
    {
      GameObject target = GetTargetObject();
      if (target != null)
      {
        return target.transform.position;
      }
      return Vector3.zero;
    }

    public virtual void SetPosition(Vector3 position)
    {
    }

    public virtual GameObject GetTargetObject()
    {
      return null;
    }

    public virtual void SetTargetObject(GameObject targetObject)
    {
    }

    public virtual float GetRadius()
    {
      return 0.0f;
    }

    public virtual string GetDebugText()
    {
      return string.Empty;
    }
  }
}
