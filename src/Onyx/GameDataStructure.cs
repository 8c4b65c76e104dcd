using Newtonsoft.Json;

namespace Onyx
{
  /// <summary>
  /// A value nested in a game data record that reads itself from JSON. Parse starts on the
  /// structure's StartObject and returns on its EndObject.
  /// </summary>
  public abstract class GameDataStructure
  {
    public abstract void Parse(JsonTextReader jsonReader);
  }
}
