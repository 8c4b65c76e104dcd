namespace Onyx
{
  /// <summary>
  /// The kind of an authored data object: game data records, or objects of the formats library.
  /// </summary>
  public enum DataObjectType
  {
    None,
    GameData,
  }
}
