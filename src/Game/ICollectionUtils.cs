/*
 * Extension that treats a null collection or one with zero items as empty.
 */
using System.Collections.Generic;

namespace Game
{
  public static class ICollectionUtils
  {
    public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
    {
      return collection == null || !(collection.Count > 0);
    }
  }
}
