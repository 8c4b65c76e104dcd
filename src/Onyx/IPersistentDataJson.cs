using System.Text;
using Newtonsoft.Json;

namespace Onyx
{
  /// <summary>
  /// JSON save data: SaveJson appends the object's members as "name":value fragments, without
  /// braces.
  /// </summary>
  public interface IPersistentDataJson
  {
    void SaveJson(StringBuilder writer);
    void LoadJson(JsonTextReader jsonReader);
  }
}
