using System;
using Onyx;

namespace Game
{
  /// <summary>
  /// Exception thrown when a named entry does not exist in the GlobalVariableDatabase.
  /// </summary>
  public class GlobalVariableNotFoundException : Exception
  {
    public readonly string VariableName;

    public GlobalVariableNotFoundException(string name)
    {
      VariableName = name;
    }

    public override string Message
    {
      get
      {
        // A null name appears as empty between the quotes.
        return "Global Variable '" + VariableName + "' does not exist.";
      }
    }
  }
}
