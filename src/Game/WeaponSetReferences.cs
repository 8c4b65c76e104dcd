/*
 * Serializable holder for two weapon sets, each a primary and secondary, as references to
 * equippable data. Every reference starts as a new empty object rather than null. The no-drop
 * flags exist only for the first primary and secondary.
 */
using System;

namespace Game
{
    [Serializable]
    public class WeaponSetReferences
    {
        public Game.GameData.EquippableGameDataReference PrimaryWeaponReference = new Game.GameData.EquippableGameDataReference();
        public Game.GameData.EquippableGameDataReference SecondaryWeaponReference = new Game.GameData.EquippableGameDataReference();
        public Game.GameData.EquippableGameDataReference AlternatePrimaryWeaponReference = new Game.GameData.EquippableGameDataReference();
        public Game.GameData.EquippableGameDataReference AlternateSecondaryWeaponReference = new Game.GameData.EquippableGameDataReference();
        public bool PrimaryWeaponNoDrop = false;
        public bool SecondaryWeaponNoDrop = false;
    }
}
