using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Onyx
{
  /// <summary>
  /// An int that can also be positive or negative infinity, for resources that a cheat or an
  /// option makes unlimited. Infinity absorbs finite arithmetic: infinity minus 3 is infinity, and
  /// it compares above every finite value. Finite values behave as ints.
  /// </summary>
  [Serializable]
  public struct OnyxInt : IComparable<OnyxInt>, IEquatable<OnyxInt>
  {
    private const int OnyxIntSaveVersion = 1;

    private int m_value;
    /// <summary>
    /// 0 for a finite value, 1 for positive infinity, -1 for negative infinity.
    /// </summary>
    private int m_infinity;

    public static readonly OnyxInt PositiveInfinity = new OnyxInt(0, 1);

    public OnyxInt(int value)
    {
      m_value = value;
      m_infinity = 0;
    }

    private OnyxInt(int value, int infinity)
    {
      m_value = infinity == 0 ? value : 0;
      m_infinity = infinity;
    }

    public static OnyxInt Max(OnyxInt a, OnyxInt b)
    {
      return a >= b ? a : b;
    }

    public static OnyxInt Clamp(OnyxInt value, OnyxInt min, OnyxInt max)
    {
      if (value < min)
      {
        return min;
      }
      if (value > max)
      {
        return max;
      }
      return value;
    }

    /// <summary>
    /// The value times multiplier, rounded up; infinity stays infinite (signed by the multiplier).
    /// </summary>
    public OnyxInt MultiplyAndCeil(float multiplier)
    {
      if (m_infinity != 0)
      {
        return new OnyxInt(0, multiplier == 0f ? 0 : m_infinity * System.Math.Sign(multiplier));
      }
      return new OnyxInt((int)System.Math.Ceiling((double)m_value * multiplier));
    }

    /// <summary>
    /// The value times multiplier, rounded down; infinity stays infinite (signed by the multiplier).
    /// </summary>
    public OnyxInt MultiplyAndFloor(float multiplier)
    {
      if (m_infinity != 0)
      {
        return new OnyxInt(0, multiplier == 0f ? 0 : m_infinity * System.Math.Sign(multiplier));
      }
      return new OnyxInt((int)System.Math.Floor((double)m_value * multiplier));
    }

    public static implicit operator OnyxInt(int value)
    {
      return new OnyxInt(value);
    }

    /// <summary>
    /// Infinity converts to int.MaxValue or int.MinValue.
    /// </summary>
    public static explicit operator int(OnyxInt value)
    {
      if (value.m_infinity > 0)
      {
        return int.MaxValue;
      }
      if (value.m_infinity < 0)
      {
        return int.MinValue;
      }
      return value.m_value;
    }

    public static explicit operator float(OnyxInt value)
    {
      if (value.m_infinity > 0)
      {
        return float.PositiveInfinity;
      }
      if (value.m_infinity < 0)
      {
        return float.NegativeInfinity;
      }
      return value.m_value;
    }

    public static OnyxInt operator -(OnyxInt a)
    {
      return new OnyxInt(-a.m_value, -a.m_infinity);
    }

    public static OnyxInt operator +(OnyxInt a, OnyxInt b)
    {
      if (a.m_infinity != 0 || b.m_infinity != 0)
      {
        // Opposite infinities cancel to zero.
        return new OnyxInt(0, System.Math.Sign(a.m_infinity + b.m_infinity));
      }
      return new OnyxInt(a.m_value + b.m_value);
    }

    public static OnyxInt operator -(OnyxInt a, OnyxInt b)
    {
      return a + (-b);
    }

    public static OnyxInt operator *(OnyxInt a, OnyxInt b)
    {
      if (a.m_infinity != 0 || b.m_infinity != 0)
      {
        int sign = SignOf(a) * SignOf(b);
        return new OnyxInt(0, sign);
      }
      return new OnyxInt(a.m_value * b.m_value);
    }

    /// <summary>
    /// A finite value divided by infinity is 0; infinity divided by a finite value keeps its
    /// infinity, signed by the divisor. Infinity divided by infinity is 0.
    /// </summary>
    public static OnyxInt operator /(OnyxInt a, OnyxInt b)
    {
      if (b.m_infinity != 0)
      {
        return new OnyxInt(0);
      }
      if (a.m_infinity != 0)
      {
        return new OnyxInt(0, a.m_infinity * (b.m_value < 0 ? -1 : 1));
      }
      return new OnyxInt(a.m_value / b.m_value);
    }

    public static OnyxInt operator ++(OnyxInt a)
    {
      return a + 1;
    }

    public static OnyxInt operator --(OnyxInt a)
    {
      return a - 1;
    }

    public static bool operator ==(OnyxInt a, OnyxInt b)
    {
      return a.m_infinity == b.m_infinity && a.m_value == b.m_value;
    }

    public static bool operator !=(OnyxInt a, OnyxInt b)
    {
      return !(a == b);
    }

    public static bool operator <(OnyxInt a, OnyxInt b)
    {
      return a.CompareTo(b) < 0;
    }

    public static bool operator >(OnyxInt a, OnyxInt b)
    {
      return a.CompareTo(b) > 0;
    }

    public static bool operator <=(OnyxInt a, OnyxInt b)
    {
      return a.CompareTo(b) <= 0;
    }

    public static bool operator >=(OnyxInt a, OnyxInt b)
    {
      return a.CompareTo(b) >= 0;
    }

    public int CompareTo(OnyxInt other)
    {
      if (m_infinity != other.m_infinity)
      {
        return m_infinity.CompareTo(other.m_infinity);
      }
      return m_value.CompareTo(other.m_value);
    }

    public bool Equals(OnyxInt other)
    {
      return this == other;
    }

    public override bool Equals(object obj)
    {
      if (obj is OnyxInt)
      {
        return this == (OnyxInt)obj;
      }
      if (obj is int)
      {
        return this == (int)obj;
      }
      return false;
    }

    public override int GetHashCode()
    {
      return m_infinity == 0 ? m_value.GetHashCode() : (m_infinity > 0 ? int.MaxValue : int.MinValue);
    }

    /// <summary>
    /// Infinity prints as the infinity sign.
    /// </summary>
    public override string ToString()
    {
      if (m_infinity > 0)
      {
        return "\u221E";
      }
      if (m_infinity < 0)
      {
        return "-\u221E";
      }
      return m_value.ToString(CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// The value in the player's culture, as ToString gives it.
    /// </summary>
    public string ToStringLocal()
    {
      return ToString();
    }

    private static int SignOf(OnyxInt value)
    {
      return value.m_infinity != 0 ? value.m_infinity : System.Math.Sign(value.m_value);
    }

    public int GetSaveVersion()
    {
      return OnyxIntSaveVersion;
    }

    public void PreSave()
    {
    }

    public void Save(BinaryWriter writer)
    {
      PersistentUtils.WriteInt(writer, m_value);
      PersistentUtils.WriteInt(writer, m_infinity);
    }

    public void SaveJson(StringBuilder writer)
    {
      PersistentUtils.WriteJsonInt(writer, "m_value", m_value);
      PersistentUtils.WriteJsonComma(writer);
      PersistentUtils.WriteJsonInt(writer, "m_infinity", m_infinity);
    }

    public void Load(BinaryReader reader, int version)
    {
      switch (version)
      {
        case OnyxIntSaveVersion:
          m_value = PersistentUtils.ReadInt(reader);
          m_infinity = System.Math.Sign(PersistentUtils.ReadInt(reader));
          break;
        default:
          throw new Exception("Invalid version number " + version + " passed into OnyxInt.");
      }
    }
  }
}
