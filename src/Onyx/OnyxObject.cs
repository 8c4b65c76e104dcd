using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace Onyx
{
  /// <summary>
  /// Base of the game's plain (non-component) runtime objects. Each has a unique ID, saved with it,
  /// by which FindObjectByID finds it again while it is alive.
  /// </summary>
  [Serializable]
  public abstract class OnyxObject : IPersistentData, IPersistentDataJson, IUniqueID
  {
    private const int OnyxObjectSaveVersion = 1;

    private static readonly Dictionary<Guid, WeakReference<OnyxObject>> s_objects = new Dictionary<Guid, WeakReference<OnyxObject>>();

    [NonSerialized]
    private Guid m_uniqueID;

    protected OnyxObject()
    {
      SetUniqueID(Guid.NewGuid());
    }

    public Guid GetUniqueID()
    {
      return m_uniqueID;
    }

    /// <summary>
    /// The live object with this ID, or null when there is none (Guid.Empty never matches).
    /// </summary>
    public static IUniqueID FindObjectByID(Guid id)
    {
      if (id == Guid.Empty)
      {
        return null;
      }
      lock (s_objects)
      {
        if (s_objects.TryGetValue(id, out WeakReference<OnyxObject> reference))
        {
          if (reference.TryGetTarget(out OnyxObject target) && target.m_uniqueID == id)
          {
            return target;
          }
          s_objects.Remove(id);
        }
      }
      return null;
    }

    private void SetUniqueID(Guid id)
    {
      lock (s_objects)
      {
        if (m_uniqueID != Guid.Empty && s_objects.TryGetValue(m_uniqueID, out WeakReference<OnyxObject> old)
            && old.TryGetTarget(out OnyxObject oldTarget) && oldTarget == this)
        {
          s_objects.Remove(m_uniqueID);
        }
        m_uniqueID = id;
        if (id != Guid.Empty)
        {
          s_objects[id] = new WeakReference<OnyxObject>(this);
        }
      }
    }

    public virtual string GetDebugName()
    {
      return ToString();
    }

    public abstract Guid GetTypeID();

    public virtual int GetSaveVersion()
    {
      return OnyxObjectSaveVersion;
    }

    public virtual void PreSave()
    {
    }

    public virtual void PostLoad()
    {
    }

    public virtual bool ShouldSave()
    {
      return true;
    }

    public virtual void Save(BinaryWriter writer)
    {
      PersistentUtils.WriteGuid(writer, m_uniqueID);
    }

    /// <summary>
    /// Writes the unique ID followed by a comma, so a subclass appends its own members directly.
    /// </summary>
    public virtual void SaveJson(StringBuilder writer)
    {
      PersistentUtils.WriteJsonGuid(writer, "m_uniqueID", m_uniqueID);
      PersistentUtils.WriteJsonComma(writer);
    }

    /// <summary>
    /// Reads the saved unique ID and takes it over, so references saved by ID resolve to this
    /// object after loading.
    /// </summary>
    public virtual void Load(BinaryReader reader, int version)
    {
      switch (version)
      {
        case OnyxObjectSaveVersion:
          SetUniqueID(PersistentUtils.ReadGuid(reader));
          break;
        default:
          throw new Exception("Invalid version number " + version + " passed into OnyxObject.");
      }
    }

    public virtual void LoadJson(JsonTextReader jsonReader)
    {
    }
  }
}
