using System;

namespace Onyx
{
	public static class ComparisonUtility
	{
    public static Comparison<T> ReverseComparison<T>(this Comparison<T> comparison)
    {
      // Negating the result swaps the order. If the comparison ever returns int.MinValue, negating
      // it stays int.MinValue and the order does not flip.
      return (T a, T b) => { return -comparison(a, b); };
    }
	}
}
