using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Onyx
{
  /// <summary>
  /// A file holding a list of data objects of one kind, read from JSON. Subclasses keep the list
  /// in a field of their own and expose it through DataObjects.
  /// </summary>
  public abstract class DataBundle<T> where T : OEIFormats.IDataObject
  {
    public abstract List<T> DataObjects { get; }

    /// <summary>
    /// Reads the bundle from a JSON file; null when the file does not exist. Fields are filled
    /// whatever their access, and "$type" names the concrete type of polymorphic values.
    /// </summary>
    public static TBundle LoadJson<TBundle>(string filename) where TBundle : DataBundle<T>
    {
      if (!File.Exists(filename))
      {
        UnityEngine.Debug.LogWarning("Data bundle '" + filename + "' not found.");
        return null;
      }
      JsonSerializerSettings settings = new JsonSerializerSettings();
      settings.TypeNameHandling = TypeNameHandling.Auto;
      settings.ContractResolver = s_fieldResolver;
      return JsonConvert.DeserializeObject<TBundle>(File.ReadAllText(filename), settings);
    }

    private class FieldContractResolver : DefaultContractResolver
    {
      protected override List<MemberInfo> GetSerializableMembers(System.Type objectType)
      {
        List<MemberInfo> members = base.GetSerializableMembers(objectType);
        for (System.Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
        {
          foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          {
            if (!members.Contains(field) && !field.Name.Contains("<"))
            {
              members.Add(field);
            }
          }
        }
        return members;
      }

      protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
      {
        JsonProperty property = base.CreateProperty(member, memberSerialization);
        if (member is FieldInfo)
        {
          property.Readable = true;
          property.Writable = true;
        }
        return property;
      }
    }

    private static readonly FieldContractResolver s_fieldResolver = new FieldContractResolver();
  }
}
