/*
 * Factories for the stat breakdowns shown for armor, penetration and damage roll, each keyed to a
 * GUI string. Every call returns a new StatBreakdown, so no two callers share one.
 */
using Game.GameData;
using Game.UI;

namespace Game
{
    public static class StatBreakdownUtility
    {
        public static StatBreakdown AllocateArmorBreakdown()
        {
            return new StatBreakdown(StringTableType.Gui, (int)CharSheetString.AR, "CS_AR");
        }

        public static StatBreakdown AllocatePenetrationBreakdown()
        {
            return new StatBreakdown(StringTableType.Gui, (int)CharSheetString.Penetration, "CS_Penetration");
        }

        public static StatBreakdown AllocateDamageRollBreakdown()
        {
            // Unlike the other two factories, this one passes no icon tag and labels the base
            // value with the base damage string.
            StatBreakdown breakdown = new StatBreakdown(StringTableType.Gui, (int)CharSheetString.DamageRoll);
            breakdown.OverrideBaseValueString = GuiStringTable.GetText((int)DamageRangeString.BaseDamage);
            return breakdown;
        }
    }
}
