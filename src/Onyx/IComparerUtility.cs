using System.Collections.Generic;

namespace Onyx
{
  /// <summary>
  /// IComparer utilities.
  /// </summary>
  public static class IComparerUtility
  {
    /// <summary>
    /// Reverses the comparison.
    /// </summary>
    /// <returns>The reversed comparer.</returns>
    /// <param name="comparer">Comparer.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static IComparer<T> ReverseComparer<T>(this IComparer<T> comparer)
    {
      return new ReverseComparerObject<T>(comparer);
    }

    /// <summary>
    /// Wrapper type to reverse a comparison.
    /// </summary>
    private class ReverseComparerObject<T> : IComparer<T>
    {
      private readonly IComparer<T> m_comparer;

      public ReverseComparerObject(IComparer<T> comparer)
      {
        m_comparer = comparer;
      }
      public int Compare(T x, T y)
      {
        // Swapping the arguments reverses the order without negating, so a result of int.MinValue
        // still reverses.
        return m_comparer.Compare(y, x);
      }
    }
  }
} // namespace
