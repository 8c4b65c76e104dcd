using System;
using Onyx;
using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// Exception thrown when an inspector field on an object holds an invalid value.
  /// </summary>
  public class InvalidInspectorObjectException : Exception
  {
    public readonly string FieldName;
    public readonly UnityEngine.Object UnityObject;
    public readonly string SubMessage;

    /// <summary>
    /// Initializes a new instance of the <see cref="Onyx.InvalidInspectorObjectException"/> class.
    /// </summary>
    /// <param name="fieldName">Field name.</param>
    /// <param name="unityObj">Unity object.</param>
    public InvalidInspectorObjectException(string fieldName, UnityEngine.Object unityObj)
    {
      // The object is not checked for null here. Message reads its name and throws if the object
      // is null.
      FieldName = fieldName;
      UnityObject = unityObj;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Onyx.InvalidInspectorObjectException"/> class.
    /// </summary>
    /// <param name="propertyName">Property name.</param>
    /// <param name="unityObj">Unity object.</param>
    /// <param name="message">Sub message.</param>
    public InvalidInspectorObjectException(string propertyName, UnityEngine.Object unityObj, string message) : this(propertyName, unityObj)
    {
      // A null or empty sub message falls back to the short message.
      SubMessage = message;
    }

    public override string Message
    {
      get
      {
        if (!string.IsNullOrEmpty(SubMessage)) 
          return "Inspector field '" + FieldName + "' on object '" + UnityObject.name + "' is invalid: " + SubMessage;
        return "Inspector field '" + FieldName + "' on object '" + UnityObject.name + "' is invalid.";

      }
    }

  }
}
