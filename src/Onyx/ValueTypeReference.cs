using System;

namespace Onyx
{
	/// <summary>
	/// Represents a reference to a value type by boxing it into a class.
	/// </summary>
	public class ValueTypeReference<T>
	{
    /// <summary>
    /// Initializes a new instance of the <see cref="ValueTypeReference`1"/> class.
    /// </summary>
    public ValueTypeReference()
    {
      // Unused types start at default(T), for example null for a reference type.
      Value = default(T);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ValueTypeReference`1"/> class.
    /// </summary>
    /// <param name="value">Value.</param>
    public ValueTypeReference(T value)
    {
      Value = value;
    }

	  /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>The value.</value>
    public T Value { get; set; }

    #region Object Overrides

    /// <summary>
    /// A null reference throws NullReferenceException when converted.
    /// </summary>
    public static implicit operator T(ValueTypeReference<T> reference)
    {
      return reference.Value;
    }

    /// <summary>
    /// This equals either another wrapper or a bare T with the same value. Value.Equals throws if
    /// Value is null.
    /// </summary>
    public override bool Equals (object obj)
    {
      // Cheap out and handle both
      var reference = obj as ValueTypeReference<T>;
      if (reference != null)
        return reference.Value.Equals(Value);
      else if (obj is T)
        return ((T)obj).Equals(Value);
      return false;
    }

    /// <summary>
    /// The hash follows Value, so mutating Value while the wrapper sits in a hash set or dictionary
    /// key breaks lookups.
    /// </summary>
    public override int GetHashCode()
    {
      return Value.GetHashCode();
    }

    public override string ToString()
    {
      return Value.ToString();
    }

    #endregion
	} // ValueTypeReference
} // namespace
