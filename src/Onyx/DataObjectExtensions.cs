namespace Onyx
{
  public static class DataObjectExtensions
  {
    /// <summary>
    /// The same test as DataObject.IsNullOrEmpty, callable on the object itself, null included.
    /// </summary>
    public static bool IsNullOrEmpty(this DataObject dataObject)
    {
      return DataObject.IsNullOrEmpty(dataObject);
    }
  }
}
