using System;
using Newtonsoft.Json;

namespace Onyx
{	
  /// <summary>
  /// Some JSON utilities
  /// </summary>
  public static class JsonUtilities
  {
    /// <summary>
    /// Helper to discard the next array or object block.
    /// This is useful to ignore data when using Newtonsoft.Json.
    /// </summary>
    /// <param name="jsonReader">Newtonsoft.Json JsonReader.</param>
    public static void DiscardNextBlock(JsonTextReader jsonReader)
    {
      // Depth is tracked separately for arrays and objects. The first token must open a block, or
      // the method returns after it.
      int arrayDepth = 0;
      int objectDepth = 0;
      while (jsonReader.Read())
      {
        switch (jsonReader.TokenType)
        {
          case JsonToken.StartArray:
            arrayDepth += 1;
            break;
          case JsonToken.StartObject:
            objectDepth += 1;
            break;
          case JsonToken.EndArray:
            arrayDepth -= 1;
            break;
          case JsonToken.EndObject:
            objectDepth -= 1;
            break;
        }

        if (objectDepth < 0)
          throw new FormatException("Mismatched StartObject/EndObject tokens.");
        if (arrayDepth < 0)
          throw new FormatException("Mismatched StartArray/EndArray tokens.");

        // The method returns once the block opened by the first token is closed, leaving the
        // reader on its end token.
        if (objectDepth == 0 && arrayDepth == 0)
          return;
      }
    }

  }
}
