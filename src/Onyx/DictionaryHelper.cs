using System;
using System.Collections.Generic;

namespace Onyx
{
	/// <summary>
	/// Semantic sugar methods for handling dictionaries
	/// </summary>
	public static class DictionaryHelper
  {
    /// <summary>
    /// Create a Dictionary with an enum as key using an EnumEqualityComparer.
    /// </summary>
    /// <typeparam name="TEnum">The enum key type.</typeparam>
    /// <typeparam name="TValue">The 1st type parameter.</typeparam>
    public static Dictionary<TEnum, TValue> CreateWithEnumKey<TEnum, TValue>()
        where TEnum : struct
    {
      // The comparer avoids boxing enum keys on each hash and compare.
      return new Dictionary<TEnum, TValue>(new EnumEqualityComparer<TEnum>());
    }

    /// <summary>
    /// Create a Dictionary with an enum as key using an EnumEqualityComparer.
    /// </summary>
    /// <param name="maxCapacity">Initial capacity.</param>
    /// <typeparam name="TEnum">The enum key type.</typeparam>
    /// <typeparam name="TValue">The 1st type parameter.</typeparam>
    public static Dictionary<TEnum, TValue> CreateWithEnumKey<TEnum, TValue>(int maxCapacity)
        where TEnum : struct
    {
      // The argument is only the initial capacity. The dictionary can still grow past it.
      return new Dictionary<TEnum, TValue>(maxCapacity, new EnumEqualityComparer<TEnum>());
    }

		/// <summary>
		/// Transfers the contents of one dictionary to another.
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="target">Target.</param>
    public static void CopyTo<TKey, TValue>(this Dictionary<TKey, TValue> source, Dictionary<TKey, TValue> target)
    {
			// Add throws on a key already in the target, and pairs copied before that point stay
			// in the target.
			foreach (var item in source)
				target.Add(item.Key, item.Value);
    }

		/// <summary>
		/// Transfers the contents of one dictionary to another.
    /// Note that values require the ICloneable interface.
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="target">Target.</param>
    public static void DeepCopyTo<TKey, TValue>(this Dictionary<TKey, TValue> source, Dictionary<TKey, TValue> target)
      where TValue : ICloneable
    {
      // Each value is cloned, so a null value throws. Keys are shared, not cloned.
      foreach (var item in source)
        target.Add(item.Key, (TValue)item.Value.Clone());
    }
  }
}
