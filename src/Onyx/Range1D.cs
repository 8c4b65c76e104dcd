using System;

namespace Onyx
{
  /// <summary>
  /// A closed interval [Min, Max] on one axis.
  /// </summary>
  [Serializable]
  public struct Range1D
  {
    public float Min;
    public float Max;

    public Range1D(float min, float max)
    {
      Min = min;
      Max = max;
    }
  }
}
