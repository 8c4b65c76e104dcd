using System;

namespace Onyx
{
  /// <summary>
  /// A serializable link to a game data record by ID. Subclasses resolve it to their record type,
  /// falling back to that type's Empty object, and cache the result.
  /// </summary>
  [Serializable]
  public abstract class GameDataReference
  {
    public Guid ID;

    /// <summary>
    /// The record type IDs this reference accepts.
    /// </summary>
    public virtual Guid[] GetDataTypes()
    {
      return s_noDataTypes;
    }

    protected abstract GameDataObject GetGameDataObject();

    /// <summary>
    /// Looks the record up again from ID. Subclasses call this first, then resolve their own
    /// cached record.
    /// </summary>
    public virtual void AssignReference()
    {
      AssignBaseReference();
    }

    /// <summary>
    /// Resolves ID to whatever record it names, whatever its type; null when none does.
    /// </summary>
    public void AssignBaseReference()
    {
      BaseObject = ID == Guid.Empty ? null : Game.ResourceManager.GetGameDataObject(ID);
    }

    protected GameDataObject BaseObject { get; private set; }

    public void Assign(GameDataObject gameDataObject)
    {
      ID = gameDataObject == null ? Guid.Empty : gameDataObject.ID;
      AssignReference();
    }

    public bool IsEmpty()
    {
      return DataObject.IsNullOrEmpty(GetGameDataObject());
    }

    public override string ToString()
    {
      GameDataObject data = GetGameDataObject();
      return data == null ? ID.ToString() : data.ToString();
    }

    private static readonly Guid[] s_noDataTypes = new Guid[0];
  }
}
