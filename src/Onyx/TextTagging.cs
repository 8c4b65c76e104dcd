using System.Globalization;
using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// Builders for the rich-text tags of the game's labels: colours, inline sprites and links.
  /// A link is &lt;link="protocol://data"&gt;text&lt;/link&gt;; the protocol tells the UI what the
  /// data is (a record ID, a glossary entry, a tooltip text).
  /// </summary>
  public static class TextTagging
  {
    public enum LinkProtocol
    {
      GameData,
      Glossary,
      OnyxObject,
      NeutralValue,
      PositiveValue,
      NegativeValue,
    }

    public const string UrlOpenStart = "<link=";
    public const string UrlCloseStart = "</link>";
    private const string ColorClose = "</color>";

    /// <summary>
    /// The scheme written before a link's data, as in "glossary://".
    /// </summary>
    private static string GetProtocolPrefix(LinkProtocol protocol)
    {
      return protocol.ToString().ToLowerInvariant() + "://";
    }

    public static string CreateLinkText(LinkProtocol protocol, string data, string text)
    {
      return UrlOpenStart + "\"" + GetProtocolPrefix(protocol) + data + "\">" + text + UrlCloseStart;
    }

    /// <summary>
    /// An opening colour tag; hex is RRGGBB or RRGGBBAA, with or without a leading '#'.
    /// </summary>
    public static string CreateColorTag(string hex)
    {
      if (hex != null && hex.StartsWith("#"))
      {
        hex = hex.Substring(1);
      }
      return "<color=#" + hex + ">";
    }

    public static string CreateColorTag(Color color)
    {
      return CreateColorTag(ToHex(color));
    }

    public static string ColorizeText(string text, Color color)
    {
      return CreateColorTag(color) + text + ColorClose;
    }

    public static string CreateSpriteTag(string spriteName)
    {
      return "<sprite name=\"" + spriteName + "\">";
    }

    public static string CreateSpriteTag(Game.SpriteKey sprite)
    {
      return CreateSpriteTag(sprite.SpriteName);
    }

    /// <summary>
    /// An inline sprite drawn in the colour of the text around it.
    /// </summary>
    public static string CreateTintedSpriteTag(string spriteName)
    {
      return "<sprite name=\"" + spriteName + "\" tint=1>";
    }

    private static string ToHex(Color color)
    {
      Color32 c = color;
      string hex = c.r.ToString("X2", CultureInfo.InvariantCulture) + c.g.ToString("X2", CultureInfo.InvariantCulture) + c.b.ToString("X2", CultureInfo.InvariantCulture);
      if (c.a < 255)
      {
        hex += c.a.ToString("X2", CultureInfo.InvariantCulture);
      }
      return hex;
    }
  }
}
