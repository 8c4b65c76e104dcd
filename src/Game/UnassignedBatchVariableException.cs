using System;
using Onyx;
using UnityEngine;

namespace Game
{
  /// <summary>
  /// Exception thrown when acessing an unassigned variable in a ConditionBatch
  /// </summary>
  public class UnassignedBatchVariableException : Exception
  {
    public readonly string Variable;

    public UnassignedBatchVariableException(string variable)
    {
      Variable = variable;
    }

    public override string Message
    {
      get
      {
        // A null variable name appears as empty between the quotes.
        return "Access to unassigned variable '" + Variable + "'.";
      }
    }

  }
} // end namespace
