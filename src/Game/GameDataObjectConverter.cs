using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Game
{
  /// <inheritdoc />
  /// <summary>
  /// Auto converter for JSON and GameDataObject classes. Can either be used with
  /// the JsonProperty attribute or JsonSerializerSettings.
  /// </summary>
  public class GameDataObjectConverter<T> : JsonConverter where T : Onyx.GameDataObject
  {
    /// <inheritdoc />
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      // Only the ID is written. Reading looks the object up again instead of restoring its fields.
      writer.WriteValue(((Onyx.DataObject)value).ID);
    }

    /// <inheritdoc />
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      // A null token reads back as a null reference.
      if (reader.TokenType == JsonToken.Null)
        return null;
      Guid id = new Guid((string)reader.Value);
      return ResourceManager.GetGameDataObject(id);
    }

    /// <inheritdoc />
    public override bool CanConvert(Type objectType)
    {
      return typeof(T).IsAssignableFrom(objectType);
    }
  }

  /// <inheritdoc />
  /// <summary>
  /// Auto converter for JSON and GameDataObjectLists. Can either be used with
  /// the JsonProperty attribute or JsonSerializerSettings.
  /// </summary>
  public class GameDataObjectListConverter<T> : JsonConverter where T : Onyx.GameDataObject
  {
    /// <inheritdoc />
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      writer.WriteStartArray();
      foreach (var item in (List<T>)value)
      {
        writer.WriteValue(item.ID);
      }
      writer.WriteEndArray();
    }

    /// <inheritdoc />
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      var list = new List<T>();
      // The reader starts on StartArray. Each string ID is read until EndArray, and any other
      // token fails to parse as a Guid.
      while (reader.Read())
      {
        if (reader.TokenType == JsonToken.EndArray)
          break;

        var id = new Guid((string)reader.Value);
        list.Add(ResourceManager.GetGameDataObject<T>(id));
      }
      return list;
    }

    /// <inheritdoc />
    public override bool CanConvert(Type objectType)
    {
      return typeof(List<T>).IsAssignableFrom(objectType);
    }
  }
}
