using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Onyx
{
  /// <summary>
  /// Contrary to Enum.GetHashCode, .Net's Enum.Equals and MSFT's EnumComparer<TEnum>,
  /// this comparer does NOT box, neither the arguments while performing Equals, nor the enumeration
  /// while performing GetHashCode, and so has no GarbageProducts (i.e. zero).
  /// note: Copied from http://stackoverflow.com/questions/9485508/c-sharp-enum-equalitycomparer-without-boxing
  /// </summary>
  public struct EnumEqualityComparer<TEnum> : IEqualityComparer<TEnum> where TEnum : struct
  {
    /// <summary>
    /// The nested static class gives each TEnum its own lambda, compiled once on first use.
    /// </summary>
    private static class NoBoxHelper
    {
      private static readonly System.Func<TEnum, int> _wrapper;

      static NoBoxHelper()
      {
        var p = Expression.Parameter(typeof(TEnum));
        // ConvertChecked throws OverflowException for an enum value outside the int range, such as
        // a large long or ulong value.
        var c = Expression.ConvertChecked(p, typeof(int));
        _wrapper = Expression.Lambda<System.Func<TEnum, int>>(c, p).Compile();
      }

      public static int ToInt(TEnum enu) { return _wrapper(enu); }
    }

    public bool Equals(TEnum firstEnum, TEnum secondEnum)
    {
      // Equality compares the underlying integers, so two names sharing one value are equal.
      return NoBoxHelper.ToInt(firstEnum) == NoBoxHelper.ToInt(secondEnum);
    }

    public int GetHashCode(TEnum firstEnum)
    {
      return NoBoxHelper.ToInt(firstEnum);
    }
  }
}
