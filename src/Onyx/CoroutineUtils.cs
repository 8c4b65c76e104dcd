using System.Collections;
using System.Collections.Generic;

namespace Onyx
{
  /// <summary>
  /// Runs coroutines at once instead of over frames.
  /// </summary>
  public static class CoroutineUtils
  {
    /// <summary>
    /// Steps the routine to its end, running the routines it yields within it in turn.
    /// </summary>
    public static void ExecuteAll(IEnumerator routine)
    {
      if (routine == null)
      {
        return;
      }
      Stack<IEnumerator> stack = new Stack<IEnumerator>();
      stack.Push(routine);
      while (stack.Count > 0)
      {
        IEnumerator current = stack.Peek();
        if (!current.MoveNext())
        {
          stack.Pop();
          continue;
        }
        IEnumerator nested = current.Current as IEnumerator;
        if (nested != null)
        {
          stack.Push(nested);
        }
      }
    }
  }
}
