using System;

namespace Onyx
{
  /// <summary>
  /// An authored object identified by its ID. Each record type keeps one shared Empty object that
  /// stands in for a missing record.
  /// </summary>
  public abstract class DataObject : OEIFormats.IDataObject
  {
    public Guid ID { get; set; }

    public string DebugName { get; set; }

    public bool IsEmptyObject { get; protected set; }

    public bool IsEmpty()
    {
      return IsEmptyObject;
    }

    public static bool IsNullOrEmpty(OEIFormats.IDataObject dataObject)
    {
      if (dataObject == null)
      {
        return true;
      }
      DataObject data = dataObject as DataObject;
      return data != null && data.IsEmptyObject;
    }

    public static DataObjectType GetDataType(OEIFormats.IDataObject dataObject)
    {
      if (dataObject is GameDataObject)
      {
        return DataObjectType.GameData;
      }
      return DataObjectType.None;
    }

    public override string ToString()
    {
      return string.IsNullOrEmpty(DebugName) ? ID.ToString() : DebugName;
    }
  }
}
