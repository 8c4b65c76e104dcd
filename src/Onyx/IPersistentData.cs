using System;
using System.IO;

namespace Onyx
{
  /// <summary>
  /// Binary save data. Save writes the fields of the current version; Load reads the layout of the
  /// version it is given, which the caller reads from the stream.
  /// </summary>
  public interface IPersistentData
  {
    Guid GetTypeID();
    int GetSaveVersion();
    void PreSave();
    void PostLoad();
    bool ShouldSave();
    void Save(BinaryWriter writer);
    void Load(BinaryReader reader, int version);
  }
}
