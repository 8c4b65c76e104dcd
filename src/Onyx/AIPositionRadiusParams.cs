using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// Params for a behavior aimed at a point, reached once within Radius of it.
  /// </summary>
  public class AIPositionRadiusParams : AIParams
  {
    public Vector3 Position;

    public float Radius;

    public override void Reset()
    {
      base.Reset();
      Position = Vector3.zero;
      Radius = 0.0f;
    }

    public override Vector3 GetPosition()
    {
      return Position;
    }

    public override void SetPosition(Vector3 position)
    {
      Position = position;
    }

    public override float GetRadius()
    {
      return Radius;
    }

    public override string GetDebugText()
    {
      return "Position - " + Math.ToVector2(Position).ToString() + " Radius - " + Radius;
    }
  }
}
