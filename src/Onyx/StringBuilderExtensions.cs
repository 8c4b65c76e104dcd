using System.Text;

namespace Onyx
{
  public static class StringBuilderExtensions
  {
    /// <summary>
    /// Removes trailing white space, line breaks included, in place, and returns the builder.
    /// </summary>
    public static StringBuilder TrimEnd(this StringBuilder builder)
    {
      int length = builder.Length;
      while (length > 0 && char.IsWhiteSpace(builder[length - 1]))
      {
        --length;
      }
      builder.Length = length;
      return builder;
    }
  }
}
