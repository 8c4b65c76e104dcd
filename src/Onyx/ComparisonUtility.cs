using System;

namespace Onyx
{
	public static class ComparisonUtility
	{
    public static Comparison<T> ReverseComparison<T>(this Comparison<T> comparison)
    {
      // Swapping the arguments reverses the order, even for a result of int.MinValue.
      return (T a, T b) => { return comparison(b, a); };
    }
	}
}
