/*
 * Binary fields have fixed widths: int, float and enum take four bytes, bool takes one and Guid
 * takes sixteen. JSON is built by hand in a StringBuilder. Each named writer emits a quoted name,
 * a colon and then the value. Every string, names included, goes through WriteJsonString for
 * escaping.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Onyx
{
  /// <summary>
  /// Field writers and readers for the save formats. Each binary Write has its matching Read, so a
  /// value round-trips when fields are read in the order they were written. The JSON writers append
  /// "name":value fragments; commas between members are written by the caller with WriteJsonComma.
  /// </summary>
  public static class PersistentUtils
  {
    public static void WriteInt(BinaryWriter writer, int value)
    {
      writer.Write(value);
    }

    public static int ReadInt(BinaryReader reader)
    {
      return reader.ReadInt32();
    }

    public static void WriteFloat(BinaryWriter writer, float value)
    {
      writer.Write(value);
    }

    public static float ReadFloat(BinaryReader reader)
    {
      return reader.ReadSingle();
    }

    public static void WriteBool(BinaryWriter writer, bool value)
    {
      writer.Write(value);
    }

    public static bool ReadBool(BinaryReader reader)
    {
      return reader.ReadBoolean();
    }

    public static void WriteGuid(BinaryWriter writer, Guid value)
    {
      // ToByteArray gives 16 bytes, and ReadGuid rebuilds the Guid from the same byte order.
      writer.Write(value.ToByteArray());
    }

    public static Guid ReadGuid(BinaryReader reader)
    {
      byte[] bytes = reader.ReadBytes(16);
      // ReadBytes returns fewer bytes at the end of the stream instead of throwing. A short read
      // is therefore turned into the same EndOfStreamException that ReadInt32 raises.
      if (bytes.Length != 16)
      {
        throw new EndOfStreamException("Unable to read a Guid beyond the end of the stream.");
      }
      return new Guid(bytes);
    }

    /// <summary>
    /// Enums are stored as their numeric value in an int.
    /// </summary>
    public static void WriteEnum(BinaryWriter writer, Enum value)
    {
      // Only the low 32 bits are kept, e.g. a long-based value of 4294967297 is written as 1.
      writer.Write(unchecked((int)ToInt64(value)));
    }

    /// <summary>
    /// Returns the boxed enum value of enumType, ready to be cast to it.
    /// </summary>
    public static object ReadEnum(BinaryReader reader, Type enumType)
    {
      int value = reader.ReadInt32();
      TypeCode code = Type.GetTypeCode(Enum.GetUnderlyingType(enumType));
      // For uint and ulong enums, the stored int is read as unsigned, so -1 comes back as
      // 4294967295. All other enums take the int as it is.
      if (code == TypeCode.UInt32 || code == TypeCode.UInt64)
      {
        return Enum.ToObject(enumType, unchecked((uint)value));
      }
      return Enum.ToObject(enumType, value);
    }

    private static long ToInt64(Enum value)
    {
      TypeCode code = value.GetTypeCode();
      // Convert.ToInt64 overflows on ulong values above long.MaxValue, so those are reinterpreted
      // bit for bit instead, e.g. ulong.MaxValue becomes -1.
      if (code == TypeCode.UInt64)
      {
        return unchecked((long)Convert.ToUInt64(value, CultureInfo.InvariantCulture));
      }
      return Convert.ToInt64(value, CultureInfo.InvariantCulture);
    }

    public static void WriteJsonComma(StringBuilder writer)
    {
      writer.Append(',');
    }

    public static void WriteJsonInt(StringBuilder writer, string name, int value)
    {
      WriteJsonName(writer, name);
      writer.Append(value.ToString(CultureInfo.InvariantCulture));
    }

    public static void WriteJsonFloat(StringBuilder writer, string name, float value)
    {
      WriteJsonName(writer, name);
      // JSON has no literal for NaN or the infinities, so these become quoted strings such as
      // "NaN" and "-Infinity". Finite values use the round-trip format "R", so parsing the text
      // gives back the same float.
      if (float.IsNaN(value) || float.IsInfinity(value))
      {
        WriteJsonString(writer, value.ToString(CultureInfo.InvariantCulture));
      }
      else
      {
        writer.Append(value.ToString("R", CultureInfo.InvariantCulture));
      }
    }

    public static void WriteJsonBool(StringBuilder writer, string name, bool value)
    {
      WriteJsonName(writer, name);
      // Written literally because bool.ToString gives "True" and "False", which JSON does not
      // accept.
      writer.Append(value ? "true" : "false");
    }

    public static void WriteJsonGuid(StringBuilder writer, string name, Guid value)
    {
      WriteJsonName(writer, name);
      // Uses the default Guid format: hex digits in hyphenated groups, inside quotes.
      WriteJsonString(writer, value.ToString());
    }

    /// <summary>
    /// Enums are written by name, as a string.
    /// </summary>
    public static void WriteJsonEnum(StringBuilder writer, string name, Enum value)
    {
      WriteJsonName(writer, name);
      // Enum.ToString gives the member name. For a value with no matching name it gives the
      // number, still quoted.
      WriteJsonString(writer, value.ToString());
    }

    public static void WriteJsonArrayBegin(StringBuilder writer, string name)
    {
      WriteJsonName(writer, name);
      writer.Append('[');
    }

    /// <summary>
    /// Array values are always written as strings. The caller puts WriteJsonComma between them.
    /// </summary>
    public static void WriteJsonArrayValue(StringBuilder writer, string value)
    {
      WriteJsonString(writer, value);
    }

    public static void WriteJsonArrayEnd(StringBuilder writer)
    {
      writer.Append(']');
    }

    public static void WriteJsonObjectBegin(StringBuilder writer)
    {
      writer.Append('{');
    }

    public static void WriteJsonObjectEnd(StringBuilder writer)
    {
      writer.Append('}');
    }

    /// <summary>
    /// Writes one pair as an object: {"Key":"guid","Value":"value"}.
    /// </summary>
    public static void WriteJsonKeyValuePair(StringBuilder writer, Guid key, string value)
    {
      // The pair is a complete object, so its inner comma is written here rather than by the
      // caller.
      writer.Append('{');
      WriteJsonGuid(writer, "Key", key);
      writer.Append(',');
      WriteJsonName(writer, "Value");
      WriteJsonString(writer, value);
      writer.Append('}');
    }

    private static void WriteJsonName(StringBuilder writer, string name)
    {
      WriteJsonString(writer, name);
      writer.Append(':');
    }

    private static void WriteJsonString(StringBuilder writer, string value)
    {
      writer.Append('"');
      // A null value is written as an empty string "", never as JSON null.
      if (value != null)
      {
        foreach (char c in value)
        {
          switch (c)
          {
            case '"': writer.Append("\\\""); break;
            case '\\': writer.Append("\\\\"); break;
            case '\n': writer.Append("\\n"); break;
            case '\r': writer.Append("\\r"); break;
            case '\t': writer.Append("\\t"); break;
            default:
              if (c < ' ')
              {
                writer.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
              }
              else
              {
                writer.Append(c);
              }
              break;
          }
        }
      }
      writer.Append('"');
    }
  }
}
