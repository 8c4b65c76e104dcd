/*
 * Declares an inspector attribute that names a component type, and AdjustedValue, a struct that
 * keeps a base value apart from five accumulated adjustment layers. The layers are folded in a
 * fixed order each time Value is read. Add and Multiply record adjustments by stage, AdjustValue
 * applies them, and the arithmetic operators go through those two methods. Because AdjustedValue
 * is a struct, each mutator changes only the copy it is called on and returns that copy.
 */
using System;
using Onyx;
using UnityEngine;

namespace Game
{
  /// <summary>
  /// Attribute to allow property visibility in the inspector with conditions based
  /// on the presence of a component on this object.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class ComponentDependentPropertyAttribute : PropertyAttribute
  {
    /// <summary>
    /// Component type whose presence on the same object decides whether the marked field is shown
    /// in the inspector.
    /// </summary>
    public readonly Type ComponentType;
    public readonly bool Hide;

    /// <summary>
    /// Initializes a new instance of the ComponentDependentPropertyAttribute class.
    /// </summary>
    /// <param name="componentType">Component type.</param>
    public ComponentDependentPropertyAttribute(Type componentType, bool hide = false)
    {
      ComponentType = componentType;
      Hide = hide;
    }
  }

  /// <summary>
  /// Stores a base value and multiple layers of adjustments to that base value.
  /// Example: "Health" base stat of 10, plus 10% bonus, etc,
  /// </summary>
  public struct AdjustedValue
  {
    /// <summary>
    /// Set by the int constructor. When true, Add floors each incoming bonus, and AdjustValue
    /// floors the bonuses and the result after each multiply.
    /// </summary>
    public bool TreatAsInt;
    /// <summary>
    /// When true, Multiply records the reciprocal of every incoming multiplier.
    /// </summary>
    public bool InvertIncomingMultipliers;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float m_baseValue;
    private float m_addPreMultiplyBonus;
    /// <summary>
    /// Multiplier layers are kept as sums of Onyx.Math.MultiplierToSteps results, so repeated
    /// Multiply calls add steps. StepsToMultiplier turns each sum back into a factor only inside
    /// AdjustValue.
    /// </summary>
    private float m_multiplySteps;
    private float m_additiveBonus;
    private float m_multiplyPostAddSteps;
    private float m_addPostMultiplyBonus;

    public static readonly AdjustedValue Zero = new AdjustedValue(0f);

    public AdjustedValue(int baseValue)
    {
      TreatAsInt = true;
      InvertIncomingMultipliers = false;
      m_baseValue = baseValue;
      m_addPreMultiplyBonus = 0;
      m_multiplySteps = 0;
      m_additiveBonus = 0;
      m_multiplyPostAddSteps = 0;
      m_addPostMultiplyBonus = 0;
    }

    public AdjustedValue(float baseValue)
    {
      TreatAsInt = false;
      InvertIncomingMultipliers = false;
      m_baseValue = baseValue;
      m_addPreMultiplyBonus = 0;
      m_multiplySteps = 0;
      m_additiveBonus = 0;
      m_multiplyPostAddSteps = 0;
      m_addPostMultiplyBonus = 0;
    }

    public float Value
    {
      get
      {
        return AdjustValue(BaseValue);
      }
    }

    /// <summary>
    /// Applies the layers in this order: pre-multiply add, multiply, add, post-add multiply,
    /// post-multiply add. It accepts any input, so callers can adjust values other than the base.
    /// </summary>
    public float AdjustValue(float value)
    {
      if (TreatAsInt)
      {
        value += Mathf.Floor(m_addPreMultiplyBonus);
        // Flooring after each multiply keeps integer stats whole; if the factor were 1.5, a value
        // of 5 would become 7.5 and then 7.
        value = Mathf.Floor(value * Onyx.Math.StepsToMultiplier(m_multiplySteps));
        value += Mathf.Floor(m_additiveBonus);
        value = Mathf.Floor(value * Onyx.Math.StepsToMultiplier(m_multiplyPostAddSteps));
        value += Mathf.Floor(m_addPostMultiplyBonus);
      }
      else
      {
        value += m_addPreMultiplyBonus;
        value *= Onyx.Math.StepsToMultiplier(m_multiplySteps);
        value += m_additiveBonus;
        value *= Onyx.Math.StepsToMultiplier(m_multiplyPostAddSteps);
        value += m_addPostMultiplyBonus;
      }
      return value;
    }

    public float BaseValue
    {
      set
      {
        m_baseValue = value;
      }
      get
      {
        return m_baseValue;
      }
    }

    public AdjustedValue Add(float add)
    {
      return Add(add, StatBreakdown.AdditiveStage.Add);
    }

    public AdjustedValue Add(float add, StatBreakdown.AdditiveStage stage)
    {
      // Floor rounds down, so with TreatAsInt Add(2.7) adds 2 and Add(-0.5) adds -1.
      if (TreatAsInt)
        add = Mathf.Floor(add);

      switch (stage)
      {
        case StatBreakdown.AdditiveStage.Add:
          m_additiveBonus += add;
          break;
        case StatBreakdown.AdditiveStage.AddPostMultiply:
          m_addPostMultiplyBonus += add;
          break;
        case StatBreakdown.AdditiveStage.AddPreMultiply:
          m_addPreMultiplyBonus += add;
          break;
        default:
          throw new NotImplementedException();
      }
      return this;
    }

    public AdjustedValue Multiply(float mult)
    {
      return Multiply(mult, StatBreakdown.MultiplyStage.Multiply);
    }

    public AdjustedValue Multiply(float mult, StatBreakdown.MultiplyStage stage)
    {
      if (InvertIncomingMultipliers)
        mult = 1 / mult;

      switch (stage)
      {
        case StatBreakdown.MultiplyStage.Multiply:
          m_multiplySteps += Onyx.Math.MultiplierToSteps(mult);
          break;
        case StatBreakdown.MultiplyStage.MultiplyPostAdd:
          m_multiplyPostAddSteps += Onyx.Math.MultiplierToSteps(mult);
          break;
        default:
          throw new NotImplementedException();
      }
      return this;
    }

    /// <summary>
    /// Sums another value's five adjustment layers into this one; the other value's base and both
    /// of its flags are ignored.
    /// </summary>
    public void MergeFrom(AdjustedValue adjustment)
    {
      m_addPreMultiplyBonus += adjustment.m_addPreMultiplyBonus;
      m_multiplySteps += adjustment.m_multiplySteps;
      m_additiveBonus += adjustment.m_additiveBonus;
      m_multiplyPostAddSteps += adjustment.m_multiplyPostAddSteps;
      m_addPostMultiplyBonus += adjustment.m_addPostMultiplyBonus;
    }

    /// <summary>
    /// Each operator works on its own copy of a, so x + 5 leaves x unchanged unless the result is
    /// assigned back.
    /// </summary>
    public static AdjustedValue operator +(AdjustedValue a, float b) { return a.Add(b); }
    public static AdjustedValue operator -(AdjustedValue a, float b) { return a.Add(-b); }
    public static AdjustedValue operator *(AdjustedValue a, float b) { return a.Multiply(b); }
    /// <summary>
    /// Division passes 1 / b to Multiply, which inverts it again when InvertIncomingMultipliers is
    /// set, so / then multiplies by b.
    /// </summary>
    public static AdjustedValue operator /(AdjustedValue a, float b) { return a.Multiply(1 / b); }

    public static implicit operator float(AdjustedValue adjustedValue) { return adjustedValue.Value; }
    public static implicit operator AdjustedValue(float value) { return new AdjustedValue(value); }
    public static implicit operator AdjustedValue(int value) { return new AdjustedValue(value); }
    public override string ToString()
    {
      return Value.ToString();
    }

    /// <summary>
    /// Hashing and equality use only the final Value, so values with different layers but the same
    /// total compare equal.
    /// </summary>
    public override int GetHashCode()
    {
      return Value.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      if (obj is AdjustedValue)
        return ((AdjustedValue)obj).Value == Value;
      return false;
    }

  } // AdjustedValue
} // namespace
