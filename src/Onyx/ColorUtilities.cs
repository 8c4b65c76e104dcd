using System;
using OEIFormats;
using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// Color conversion and packing helpers.
  /// </summary>
  public static class ColorUtilities
  {
    /// <summary>
    /// Converts a OEIColor to a Unity Color.
    /// </summary>
    /// <returns>The Color.</returns>
    /// <param name="color">Color.</param>
    public static Color Color(OEIColor color)
    {
      // A null source color maps to opaque white instead of throwing.
      if (color == null)
      {
        return UnityEngine.Color.white;
      }
      // Channels are copied as floats with no clamping, so values outside 0..1 pass through
      // unchanged.
      return new UnityEngine.Color(color.R, color.G, color.B, color.A);
    }

    /// <summary>
    /// Converts a Unity Color to a OEIColor.
    /// </summary>
    /// <returns>The OEIColor.</returns>
    /// <param name="color">Color.</param>
    public static OEIColor Color(UnityEngine.Color color)
    {
      // The OEIColor constructor takes alpha first, so the order here is a, r, g, b, unlike
      // Unity's r, g, b, a.
      return new OEIColor(color.a, color.r, color.g, color.b);
    }


    /// <summary>
    /// Converts a OEIColor to a Unity Color32.
    /// </summary>
    /// <returns>The Color32.</returns>
    /// <param name="color">Color.</param>
    public static Color32 Color32(OEIColor color)
    {
      // As with Color, a null source maps to opaque white, converted implicitly to Color32.
      if (color == null)
      {
        return UnityEngine.Color.white;
      }
      // Each channel is scaled to 0..255 and rounded, so 0.5 becomes 127.5 and Math.Round gives
      // 128 (round half to even). Convert.ToByte throws OverflowException for channels below about
      // -0.002 or above about 1.002.
      return new UnityEngine.Color32(Convert.ToByte(System.Math.Round(color.R * 255.0)), Convert.ToByte(System.Math.Round(color.G * 255.0)), Convert.ToByte(System.Math.Round(color.B * 255.0)), Convert.ToByte(System.Math.Round(color.A * 255.0)));
    }

    /// <summary>
    /// Checks if two colors are nearly identical based on whether the
    /// difference between each channel is less the threshold.
    /// The threshold is half the smallest representable 8 bit value.
    /// </summary>
    /// <param name="a">The first comparison color.</param>
    /// <param name="b">The second comparison color.</param>
    /// <returns><c>true</c> if the colors are approximately the same, <c>false</c> otherwise.</returns>
    public static bool Approximately(Color a, Color b)
    {
      // 0.0078125 is 1/128.
      return Mathf.Abs(a.r - b.r) < 0.0078125f &&
        Mathf.Abs(a.g - b.g) < 0.0078125f &&
        Mathf.Abs(a.b - b.b) < 0.0078125f &&
        Mathf.Abs(a.a - b.a) < 0.0078125f;
    }

    /// <summary>
    /// Gets an individual color channel.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <param name="channel">The color channel.</param>
    /// <returns>Value corresponding to the channel.</returns>
    public static float GetChannel(this Color color, TextureChannel channel)
    {
      switch (channel)
      {
        case TextureChannel.R:
          return color.r;
        case TextureChannel.G:
          return color.g;
        case TextureChannel.B:
          return color.b;
        case TextureChannel.A:
          return color.a;
      }
      // Reached only for a TextureChannel value outside R, G, B and A.
      throw new NotImplementedException();
    }

    /// <summary>
    /// Sets an individual color channel.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <param name="channel">The color channel.</param>
    /// <param name="value">The new channel value.</param>
    /// <returns>The color with the channel replaced.</returns>
    public static Color SetChannel(this Color color, TextureChannel channel, float value)
    {
      // Color is a struct, so the caller's value is unchanged and only the returned copy carries
      // the new channel.
      switch (channel)
      {
        case TextureChannel.R:
          color.r = value;
          return color;
        case TextureChannel.G:
          color.g = value;
          return color;
        case TextureChannel.B:
          color.b = value;
          return color;
        case TextureChannel.A:
          color.a = value;
          return color;
      }
      throw new NotImplementedException();
    }

    /// <summary>
    /// Convert to a packed uint.
    /// </summary>
    /// <returns>The hex.</returns>
    /// <param name="color">Color.</param>
    /// <param name="format">Texture format to swap color channels.</param>
    public static uint ToHex(Color32 color, TextureFormat format = TextureFormat.RGBA32)
    {
      // The first channel named in the format goes in the lowest byte. For example, RGBA32 packs
      // r=0x11, g=0x22, b=0x33, a=0x44 as 0x44332211.
      switch (format)
      {
        case TextureFormat.ARGB32:
          return (uint)color.a | ((uint)color.r) << 8
              | ((uint)color.g) << 16
              | ((uint)color.b) << 24;
        case TextureFormat.BGRA32:
          return (uint)color.b | ((uint)color.g) << 8
              | ((uint)color.r) << 16
              | ((uint)color.a) << 24;
        case TextureFormat.RGBA32:
          return (uint)color.r | ((uint)color.g) << 8
              | ((uint)color.b) << 16
              | ((uint)color.a) << 24;
      }
      // Any format other than ARGB32, BGRA32 or RGBA32 throws.
      throw new NotImplementedException();
    }

    /// <summary>
    /// Convert to a packed uint. (Forces RGB only BGR24 layout)
    /// </summary>
    /// <returns>The hex.</returns>
    /// <param name="color">Color.</param>
    public static uint ToHexBGR24(Color32 color)
    {
      // The top byte is always zero and alpha is dropped. For example, r=0x11, g=0x22, b=0x33
      // gives 0x00112233.
      return (uint)color.b | ((uint)color.g) << 8
              | ((uint)color.r) << 16;
    }

    /// <summary>
    /// Converts a uint to a Color.
    /// </summary>
    /// <returns>The hex converted to Color.</returns>
    /// <param name="hex">Hex.</param>
    /// <param name="format">Swap color channels based on a given texture format.</param>
    public static Color FromHex(uint hex, TextureFormat format = TextureFormat.RGBA32)
    {
      // This mirrors ToHex for the same format, so FromHex(ToHex(c, f), f) returns c for the three
      // supported formats.
      switch (format)
      {
        case TextureFormat.ARGB32:
          return new Color32((byte)((hex >> 8) & 0xff), (byte)((hex >> 16) & 0xff), (byte)((hex >> 24) & 0xff), (byte)((hex >> 0) & 0xff));
        case TextureFormat.BGRA32:
          return new Color32((byte)((hex >> 16) & 0xff), (byte)((hex >> 8) & 0xff), (byte)((hex >> 0) & 0xff), (byte)((hex >> 24) & 0xff));
        case TextureFormat.RGBA32:
          return new Color32((byte)((hex >> 0) & 0xff), (byte)((hex >> 8) & 0xff), (byte)((hex >> 16) & 0xff), (byte)((hex >> 24) & 0xff));
      }
      throw new NotImplementedException();
    }

    /// <summary>
    /// Converts a uint (with BGR24 layout) to a Color.
    /// </summary>
    /// <returns>The hex converted to Color.</returns>
    /// <param name="hex">Hex.</param>
    public static Color FromHexBGR24(uint hex)
    {
      // Bits above 23 are ignored and alpha is always 255.
      return new Color32((byte)((hex >> 16) & 0xff), (byte)((hex >> 8) & 0xff), (byte)((hex >> 0) & 0xff), (byte)((255) & 0xff));
    }

  } // colorUtilities

} // namespace
