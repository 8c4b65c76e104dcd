using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Onyx
{
  /// <summary>
  /// A game data record: an ID, a debug name and the components that carry its values. Subclasses
  /// link their typed component properties in AssignComponentLinks, after the loader filled the
  /// components.
  /// </summary>
  public class GameDataObject : DataObject
  {
    public List<GameDataComponent> Components
    {
      get { return m_components; }
    }

    public GameDataComponent GetComponent(Type componentType)
    {
      for (int i = 0; i < m_components.Count; i++)
      {
        if (componentType.IsInstanceOfType(m_components[i]))
        {
          return m_components[i];
        }
      }
      return null;
    }

    public T GetComponent<T>() where T : GameDataComponent
    {
      return GetComponent(typeof(T)) as T;
    }

    public void AddComponent(GameDataComponent component)
    {
      m_components.Add(component);
    }

    public virtual void AssignComponentLinks()
    {
    }

    /// <summary>
    /// Marks this object as its type's Empty object, with every component link set to the empty
    /// component.
    /// </summary>
    public void InitEmptyGameDataObject()
    {
      IsEmptyObject = true;
      DebugName = "Empty " + GetType().Name;
      m_components.Clear();
      AssignComponentLinks();
    }

    /// <summary>
    /// Reads a JSON array of structures. The reader stands on the array's property name (or just
    /// before the array) and is left on its EndArray; a null value gives an empty array.
    /// </summary>
    public static T[] ParseArray<T>(JsonTextReader jsonReader) where T : GameDataStructure, new()
    {
      List<T> result = new List<T>();
      while (jsonReader.Read())
      {
        if (jsonReader.TokenType == JsonToken.StartObject)
        {
          T item = new T();
          item.Parse(jsonReader);
          result.Add(item);
        }
        else if (jsonReader.TokenType == JsonToken.EndArray || jsonReader.TokenType == JsonToken.Null)
        {
          break;
        }
      }
      return result.ToArray();
    }

    private readonly List<GameDataComponent> m_components = new List<GameDataComponent>();
  }
}
