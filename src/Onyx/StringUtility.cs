using System;
using System.Text;

namespace Onyx
{
  public static class StringUtility
  {
    /// <summary>
    /// string.Format that tolerates a null or malformed format: a null format gives an empty
    /// string, and a format the arguments cannot fill is returned unformatted.
    /// </summary>
    public static string Format(string format, params object[] args)
    {
      return Format(null, format, args);
    }

    public static string Format(IFormatProvider provider, string format, params object[] args)
    {
      if (format == null)
      {
        return string.Empty;
      }
      try
      {
        return string.Format(provider, format, args ?? new object[0]);
      }
      catch (FormatException)
      {
        return format;
      }
    }

    /// <summary>
    /// Whether find occurs in text starting at index.
    /// </summary>
    public static bool EqualsAt(string text, string find, int index, bool ignoreCase)
    {
      if (text == null || find == null || index < 0 || index + find.Length > text.Length)
      {
        return false;
      }
      return string.Compare(text, index, find, 0, find.Length, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0;
    }

    public static bool EqualOrdinal(this string a, string b, bool ignoreCase)
    {
      return string.Equals(a, b, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
    }

    /// <summary>
    /// Orders strings by length, shortest first; null counts as empty.
    /// </summary>
    public static int CompareLength(string a, string b)
    {
      return (a == null ? 0 : a.Length).CompareTo(b == null ? 0 : b.Length);
    }

    /// <summary>
    /// A cheap test of the shape of a guid: 32 hex digits, or 36 characters with hyphens at 8, 13,
    /// 18 and 23, optionally in braces. Parsing may still fail.
    /// </summary>
    public static bool LooksLikeGuid(string text)
    {
      if (string.IsNullOrEmpty(text))
      {
        return false;
      }
      if (text.Length == 38 && text[0] == '{' && text[37] == '}')
      {
        text = text.Substring(1, 36);
      }
      if (text.Length == 32)
      {
        return IsHex(text);
      }
      if (text.Length != 36)
      {
        return false;
      }
      return text[8] == '-' && text[13] == '-' && text[18] == '-' && text[23] == '-';
    }

    private static bool IsHex(string text)
    {
      foreach (char c in text)
      {
        if (!Uri.IsHexDigit(c))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Collapses every run of whitespace to one space and trims both ends.
    /// </summary>
    public static string StripExtraWhitespace(string text)
    {
      if (string.IsNullOrEmpty(text))
      {
        return text ?? string.Empty;
      }
      StringBuilder builder = new StringBuilder(text.Length);
      bool lastWasSpace = false;
      foreach (char c in text)
      {
        if (char.IsWhiteSpace(c))
        {
          if (!lastWasSpace)
          {
            builder.Append(' ');
          }
          lastWasSpace = true;
        }
        else
        {
          builder.Append(c);
          lastWasSpace = false;
        }
      }
      return builder.ToString().Trim();
    }
  }
}
