/*
 * Spawns creatures picked at random from the inherited summon file list for the owner's faction,
 * capped by MaxSummons from the random-summon game data. PerformSummoning chooses between a single
 * random pick and a shuffled pass over the list. Both paths either spawn a prefab that is already
 * loaded or queue an async load request in the shared m_summonAsyncLoadRequests list. Saving and
 * loading only wrap the base attack's data with a version number, so Save and LoadVersion1 must
 * keep the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class AttackSummonRandom : AttackSummon
    {
        /// <summary>
        /// Returned by GetTypeID; it is a fixed value, so the type is identified the same way in
        /// every save.
        /// </summary>
        public static readonly Guid TypeID = new Guid("66f2580e-cbb7-48f2-9a9c-38f3f6a49297");

        [Serializable]
        private class PersistentData
        {
        }

        public AttackSummonRandom()
        {
        }

        /// <summary>
        /// Load accepts only this value as its version and throws for any other.
        /// </summary>
        public const int SaveVersion = 1;
        [NonSerialized]
        private int m_loadVersion;

        public Game.GameData.AttackSummonRandomGameData AttackSummonRandomData
        {
            // The as cast yields null when AttackData holds some other game data type.
            get { return this.AttackData as Game.GameData.AttackSummonRandomGameData; }
        }

        /// <summary>
        /// Returns the analytic-friendly name of the type.
        /// </summary>
        public override string GetAnalyticName()
        {
            return "attack_summonRandom";
        }

        /// <summary>
        /// Summons one creature picked at random from the summon list.
        /// </summary>
        private void PerformOneSummoning(Vector3 location, Faction ownerFaction)
        {
            // With an empty list the call does nothing.
            if (AttackSummonData.SummonFileList.Length > 0)
            {
                int index = OEIRandom.Index(AttackSummonData.SummonFileList.Length);

                // Only one entry is drawn; an empty filename ends the call with no summon and no
                // second draw.
                if (string.IsNullOrEmpty(AttackSummonData.SummonFileList[index].Filename))
                {
                    return;
                }
                else
                {
                    // Only the bare asset name is used as the key, so "Creatures/wolf.prefab"
                    // becomes "wolf".
                    string path = System.IO.Path.GetFileNameWithoutExtension(AttackSummonData.SummonFileList[index].Filename);

                    if (ResourceManager.IsAssetLoaded(path))
                    {
                        GameObject prefab = ResourceManager.LoadAsset(path, AssetBundleHint.Characters) as GameObject;

                        CharacterStats stats = null;

                        if (prefab != null)
                        {
                            stats = prefab.GetComponent<CharacterStats>();
                        }

                        // A prefab that is not a GameObject, or that lacks CharacterStats, is
                        // dropped without any summon.
                        if (stats == null)
                        {
                            // Not a valid summon!
                            return;
                        }

                        SummonCreature(stats, location, ownerFaction);
                    }
                    else
                    {
                        // The creature is not spawned here but from the queued request once
                        // loading finishes; a null request queues nothing.
                        var loadRequest = ResourceManager.LoadAssetAsync(path, AssetBundleHint.Characters);

                        if (loadRequest != null)
                        {
                            var summonRequest = new SummonAsyncLoadRequest(loadRequest, path, location, ownerFaction);
                            m_summonAsyncLoadRequests.Add(summonRequest);
                        }
                    }
                }
            }
        }

       
        protected override void PerformSummoning(Vector3 location)
        {
            Faction ownerFaction = ComponentUtils.GetComponent<Faction>(Owner);
            // Zero or less summons nothing, exactly one takes a single random draw, and more takes
            // the shuffled pass below.
            int maxSummonNum = AttackSummonRandomData.MaxSummons;

            if (maxSummonNum <= 0)
            {
                return;
            }
            else if (maxSummonNum == 1)
            {
                PerformOneSummoning(location, ownerFaction);
            }
            else
            {
                int numSummoned = 0;

                if (AttackSummonData.SummonFileList.Length > 0)
                {
                    // randomize the summon order
                    IList<Game.GameData.SummonPath> shuffledSummoningObjects = AttackSummonData.SummonFileList.CloneShuffle();

                    // Each shuffled entry is tried at most once, until maxSummonNum summons are made.
                    // An entry with an empty filename or no CharacterStats is skipped without using
                    // up a slot.
                    for (int i = 0; i < shuffledSummoningObjects.Count && numSummoned < maxSummonNum; i++)
                    {
                        if (!string.IsNullOrEmpty(shuffledSummoningObjects[i].Filename))
                        {
                            string path = System.IO.Path.GetFileNameWithoutExtension(shuffledSummoningObjects[i].Filename);

                            if (ResourceManager.IsAssetLoaded(path))
                            {
                                GameObject prefab = ResourceManager.LoadAsset(path, AssetBundleHint.Characters) as GameObject;
                                
                                if (prefab != null)
                                {
                                    CharacterStats stats = prefab.GetComponent<CharacterStats>();

                                    if (stats != null)
                                    {
                                        SummonCreature(stats, location, ownerFaction);
                                        // Each direct spawn uses up one slot of the cap.
                                        numSummoned++;
                                    }
                                }
                            }
                            else
                            {
                                var loadRequest = ResourceManager.LoadAssetAsync(path, AssetBundleHint.Characters);

                                if (loadRequest != null)
                                {
                                    var summonRequest = new SummonAsyncLoadRequest(loadRequest, path, location, ownerFaction);
                                    m_summonAsyncLoadRequests.Add(summonRequest);
                                    // A queued async load counts toward the cap at once, before
                                    // its creature exists. With MaxSummons 2 and a shuffled list
                                    // of empty, loaded and unloaded entries, the first entry is
                                    // skipped, the second spawns (count 1), the third is queued
                                    // (count 2), and the loop stops.
                                    numSummoned++;
                                }
                            }

                        }
                    }
                }

                // If the shuffled pass produced nothing, one more random draw is made through the
                // single-summon path.
                if (numSummoned == 0)
                {
                    PerformOneSummoning(location, ownerFaction);
                }
            }

        }

        /// <summary>
        /// Returns a universally unique identifier for this type.
        /// </summary>
        public override Guid GetTypeID()
        {
            return TypeID;
        }

        /// <summary>
        /// Returns the version number of the save format of this object.
        /// </summary>
        public override int GetSaveVersion()
        {
            return SaveVersion;
        }


        /// <summary>
        /// Writes out the attack to the save file
        /// </summary>
        public override void Save(BinaryWriter writer)
        {
            // The base save version is written ahead of the base data, and LoadVersion1 reads it
            // back from the same position.
            PersistentUtils.WriteInt(writer, base.GetSaveVersion());
          
            base.Save(writer);
        }


        /// <summary>
        /// Saves the attack to a JSON format
        /// </summary>
        public override void SaveJson(StringBuilder writer)
        {
            base.SaveJson(writer);
        }


        /// <summary>
        /// Loads the attack data from the given reader.
        /// </summary>
        public override void Load(BinaryReader reader, int version)
        {
            m_loadVersion = version;

            // Dispatches on the version this class saved; a new save version needs its own case
            // here and a matching loader.
            switch (m_loadVersion)
            {
                case SaveVersion: LoadVersion1(reader); break;

                default: throw new Exception("Invalid version number " +
                    version + " passed into AttackSummonRandom.");
            }
        }

        public override void LoadJson(JsonTextReader jsonReader)
        {
        }


        /// <summary>
        /// Loads a serialized attack in version 1 format.
        /// </summary>
        private void LoadVersion1(BinaryReader reader)
        {
            // This int is the version written first by Save, and it is passed on so the base class
            // can parse its own data.
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);
        }

    }
}
