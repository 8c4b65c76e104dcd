using System;
using Onyx;

namespace Game
{
  /// <summary>
  ///   This exception is thrown when a method invoked in secondary threads/"Non-Main Thread".
  /// </summary>
  /// <inheritdoc />
  public class NotOnMainThreadException : Exception
  {
    public NotOnMainThreadException() : base()
    {
    }

    public override string Message
    {
      get
      {
        // This fixed message replaces any message passed to the base class.
        return "This method is not thread-safe and cannot be used outside of the main thread.";
      }
    }
  }
}
