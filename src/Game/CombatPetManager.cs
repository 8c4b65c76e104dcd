/*
 * Keeps a summoned pet tied to its owner. On each update, it summons the pet again through the
 * summon ability if the ability is active and no pet is assigned. It also keeps the pet's combat
 * state and stealth matched to the owner's. CacheComponents must run before Init, OnyxUpdate or
 * RemoveAnimalCompanion, because they use the cached owner stats and AI controller. For saving,
 * PreSave copies the ability ID and the pet's stealth into the persistent data, Save and
 * LoadVersion1 move those two fields in the same order, and PostLoad turns the ID back into an
 * ability.
 */
namespace Game
{
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using Onyx;
  using System;
  using System.IO;
  using System.Text;
  using UnityEngine;

  [Serializable]
  public class CombatPetManager : OnyxBehavior, IPersistentData, IPersistentDataJson
  {
    /// <summary>
    /// Load accepts only this number, so raising it needs a matching case there.
    /// </summary>
    public const int SaveVersion = 1;
    [NonSerialized] private int m_loadVersion;

    public UnityEngine.GameObject Pet;
    public GenericAbility SummonAbility;

    public static readonly Guid TypeID = new Guid("2c371a8d-4b44-4bb4-8179-ef4e5ec194a7");

    private CharacterStats m_ownerStats;
    private AIController m_aiController;
    /// <summary>
    /// Set by Init and cleared together with Pet, because OnyxUpdate reads it whenever Pet is
    /// non-null.
    /// </summary>
    private AIController m_petAI;
    
    //! Custom serialized data.
    [Serializable]
    private class PersistentData
    {
      public PersistentData()
      {
      }
      
      //! Reset to default state.
      public void Clear()
      {
        m_summonAbility = new Guid("00000000-0000-0000-0000-000000000000");
        m_isStealthed = false;
      }
      
      [NonSerialized]
      public System.Boolean m_isStealthed;
      
      [NonSerialized]
      public System.Guid m_summonAbility= new Guid("00000000-0000-0000-0000-000000000000");
    };
    
    [HideInInspector]
    private PersistentData m_persistentCombatPetManager = new PersistentData();

    public virtual Guid GetTypeID()
    {
      return TypeID;
    }
    
    public virtual int GetSaveVersion()
    {
      return SaveVersion;
    }
    
    /// <summary>
    /// These properties route to the persistent data, so PreSave and RespawnPet work on the same
    /// values that Save writes.
    /// </summary>
    private System.Guid m_summonAbility
    {
      get { return m_persistentCombatPetManager.m_summonAbility; }
      set { m_persistentCombatPetManager.m_summonAbility = value; }
    }
    
    private System.Boolean m_isStealthed
    {
      get { return m_persistentCombatPetManager.m_isStealthed; }
      set { m_persistentCombatPetManager.m_isStealthed = value; }
    }

    public virtual bool ShouldSave()
    {
      return true;
    }

    public virtual void Save(BinaryWriter writer)
    {
      // The write order, GUID then bool, must match the read order in LoadVersion1.
      PersistentUtils.WriteGuid(writer, m_persistentCombatPetManager.m_summonAbility);
      PersistentUtils.WriteBool(writer, m_persistentCombatPetManager.m_isStealthed);
    }

    public virtual void SaveJson(StringBuilder writer)
    {
      PersistentUtils.WriteJsonGuid(writer, "m_summonAbility", m_persistentCombatPetManager.m_summonAbility); PersistentUtils.WriteJsonComma(writer);
      PersistentUtils.WriteJsonBool(writer, "m_isStealthed", m_persistentCombatPetManager.m_isStealthed);
    }
    
    public virtual void Load(BinaryReader reader, int version)
    {
      m_loadVersion = version;
      // Registration happens before the version check, so even a version that then throws has been
      // registered.
      SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
      switch (m_loadVersion)
      {
        case 1:
          LoadVersion1(reader);
          break;
        default:
          throw new Exception("Invalid version number " + version + " passed into CombatPetManager.");
      }
    }
    
    public virtual void LoadJson(JsonTextReader jsonReader)
    {
      SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
    }

    private void LoadVersion1(BinaryReader reader)
    {
      // Cleared first, so every field starts from its default before the stored values are read.
      m_persistentCombatPetManager.Clear();
      m_persistentCombatPetManager.m_summonAbility = PersistentUtils.ReadGuid(reader);
      m_persistentCombatPetManager.m_isStealthed = PersistentUtils.ReadBool(reader);
    }

    public override void CacheComponents()
    {
      base.CacheComponents();

      m_ownerStats = GetComponent<CharacterStats>();
      m_aiController = GetComponent<AIController>();
    }

    public void Init(GameObject pet, GenericAbility ability)
    {
      Pet = pet;
      SummonAbility = ability;

      var petStats = pet.GetComponent<CharacterStats>();
      // The pet is brought up to the owner's current level.
      petStats.LevelUpToLevel(m_ownerStats.Level);

      m_petAI = pet.GetComponent<AIController>();
    }

    protected override void OnyxDestroy()
    {
      base.OnyxDestroy();
    }
    
    public void RemoveAnimalCompanion(GameObject pet)
    {
      // Requests for any object other than the current pet are ignored, so they can't clear the
      // current one.
      if (pet != this.Pet)
      {
        return;
      }

      Pet = null;
      m_petAI = null;

      m_aiController.RemoveChildSummon(pet);
    }

    protected override void OnyxUpdate()
    {
      // Example: once the pet is removed, Pet is null, so the next update calls RespawnPet while
      // the ability is still active.
      if (SummonAbility != null && SummonAbility.IsActive && Pet == null)
      {
        RespawnPet();
      }

      //lets make sure the companion knows the player has entered combat, and that it's either matching the user's stealth or is not stealthed
      if (Pet != null)
      {
        bool isCombat = m_aiController.IsInCombat;
        // Acts only when the two combat states differ. If the owner is in combat but no hostile is
        // in sight range, nothing is pushed and the check repeats next update.
        if (m_petAI.IsInCombat != isCombat)
        {
          if (isCombat)
          {
            //lets see if there are any hostiles around
            var cirp = CreaturesInRangeParams.HostilesInRange(Pet, GameData.GlobalGameSettingsGameData.Instance.EnemySightRange);
            if (GameUtilities.HasCreatureInRange(cirp))
            { 
              // The behavior is built for the owner's object and pushed onto the pet's stack.
              var behavior = AIBehaviorManager.AllocatePreparingToActBehaviorWithHelpRequest(gameObject, false);
              m_petAI.BehaviorStack.PushBehavior(behavior, true);
            }
          }
          else
          {
            // The owner has left combat while the pet is still in it, so all of the pet's
            // behaviors are dropped.
            m_petAI.SafePopAllBehaviors();
          }
        }

        bool isOwnerStealthed = Stealth.IsInStealthMode(gameObject, false);
        // The owner's stealth is copied to the pet only when the two differ.
        if (isOwnerStealthed != Stealth.IsInStealthMode(Pet, false))
        {
          Stealth.SetInStealthMode(Pet, isOwnerStealthed, false);
        }
      }
    }

    private void RespawnPet()
    {
      // The summon attack is resolved from the owner. Pet is checked afterwards, and the saved
      // stealth flag is applied only if a pet is then assigned.
      SummonAbility.Attack.ResolveImmediately(gameObject);

      if (Pet != null)
      {
        Stealth.SetInStealthMode(Pet, m_isStealthed, false);
      }
    }

    public void PreSave()
    {
      if (Pet != null)
      {
        // Values are recorded only while a pet exists; otherwise the previously stored values stay
        // as they are.
        m_summonAbility = SummonAbility.GetUniqueID();

        m_isStealthed = Stealth.IsInStealthMode(Pet, false);
      }
    }
    
    public void PostLoad()
    {
      // The as cast leaves SummonAbility null if the object found isn't a GenericAbility.
      SummonAbility = (Onyx.OnyxObject.FindObjectByID(m_summonAbility) as GenericAbility);
    }
  }
}
