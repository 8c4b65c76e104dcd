using System;

namespace Onyx
{
  /// <summary>
  /// An object that can be found again by an ID that survives saving and loading.
  /// </summary>
  public interface IUniqueID
  {
    Guid GetUniqueID();
  }
}
