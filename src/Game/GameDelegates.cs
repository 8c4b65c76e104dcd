/*
 * Combat event signatures, each pairing a source (ability, attack or GameObject) with
 * CombatEventArgs.
 */
namespace Game
{
    public delegate void AbilityEventHandler(GenericAbility sender, CombatEventArgs args);

    public delegate void AttackEventHandler(AttackBase attack, CombatEventArgs args);

    public delegate void CombatEventHandler(UnityEngine.GameObject source, CombatEventArgs args);
}
