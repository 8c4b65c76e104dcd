using System.Collections.Generic;

namespace Onyx
{
  /// <summary>
  /// A scene component that is built from data objects and can list them.
  /// </summary>
  public interface IGameDataOwner
  {
    void GetDataObjects(List<OEIFormats.IDataObject> dataObjects);
  }
}
