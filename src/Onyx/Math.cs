using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// Plane (XZ) geometry and the step space that multipliers are combined in.
  /// A multiplier of at least 1 is m − 1 steps (1.5 is 0.5 steps); a multiplier below 1 is the
  /// negative of its reciprocal's steps (0.5 is −1 step, as 2 is +1). Steps are summed, so ×2 and
  /// ×0.5 cancel, and two ×1.5 give ×2.
  /// </summary>
  public static class Math
  {
    public static float MultiplierToSteps(float multiplier)
    {
      if (multiplier >= 1f)
      {
        return multiplier - 1f;
      }
      return 1f - 1f / multiplier;
    }

    public static float StepsToMultiplier(float steps)
    {
      if (steps >= 0f)
      {
        return 1f + steps;
      }
      return 1f / (1f - steps);
    }

    /// <summary>
    /// A multiplier as the bonus it adds: 1.2 is 0.2 and 0.8 is −0.2. Values add.
    /// </summary>
    public static float MultiplierToValue(float multiplier)
    {
      return multiplier - 1f;
    }

    public static float ValueToMultiplier(float value)
    {
      return 1f + value;
    }

    public static Vector2 ToVector2(Vector3 v)
    {
      return new Vector2(v.x, v.z);
    }

    public static Vector3 ToVector3(Vector2 v)
    {
      return new Vector3(v.x, 0f, v.y);
    }

    /// <summary>
    /// a − b on the XZ plane.
    /// </summary>
    public static Vector2 Subtract2D(Vector3 a, Vector3 b)
    {
      return new Vector2(a.x - b.x, a.z - b.z);
    }

    public static float Distance2DSquared(Vector3 a, Vector3 b)
    {
      float dx = a.x - b.x;
      float dz = a.z - b.z;
      return dx * dx + dz * dz;
    }

    public static float Distance2D(Vector3 a, Vector3 b)
    {
      return Mathf.Sqrt(Distance2DSquared(a, b));
    }
  }
}
