using System;
using System.IO;

namespace Onyx
{
  /// <summary>
  /// Persistent array of ints. Its layout is the bare values; the element count is written by the
  /// owner and handed to Load in place of a version.
  /// </summary>
  [Serializable]
  public class IntArray : IPersistentData
  {
    public static readonly Guid TypeID = new Guid("5b0f8a46-2c1e-4b8e-9d63-0f3e7a1c4d21");

    public int[] Values = new int[0];

    public Guid GetTypeID()
    {
      return TypeID;
    }

    public int GetSaveVersion()
    {
      return Values.Length;
    }

    public void PreSave()
    {
    }

    public void PostLoad()
    {
    }

    public bool ShouldSave()
    {
      return true;
    }

    public void Save(BinaryWriter writer)
    {
      for (int i = 0; i < Values.Length; ++i)
      {
        PersistentUtils.WriteInt(writer, Values[i]);
      }
    }

    /// <summary>
    /// Reads count values.
    /// </summary>
    public void Load(BinaryReader reader, int count)
    {
      Values = new int[System.Math.Max(0, count)];
      for (int i = 0; i < Values.Length; ++i)
      {
        Values[i] = PersistentUtils.ReadInt(reader);
      }
    }
  }
}
