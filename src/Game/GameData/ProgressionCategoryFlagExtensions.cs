/*
 * Extension methods treat a ProgressionCategoryFlag value as a bit set. They test for exact
 * equality, for all bits of a mask or for any of them, add and remove bits in place through ref
 * parameters, and expand a value into the enum members whose bits it holds. AllFlags fills one
 * shared static list and copies it into a new array on each call.
 */
using System;
using System.Collections.Generic;

namespace Game.GameData
{
    public static class ProgressionCategoryFlagExtensions
    {
		static List<ProgressionCategoryFlag> s_flagList = new List<ProgressionCategoryFlag>();
		
        public static bool Is( this ProgressionCategoryFlag firstCategory, ProgressionCategoryFlag category )
        {
            return firstCategory == category;
        }

        public static bool Has( this ProgressionCategoryFlag firstCategory, ProgressionCategoryFlag category )
        {
            // True only when every bit of category is set, so a zero category always returns true.
            return ((firstCategory & category) == category);
        }

        public static bool HasAny( this ProgressionCategoryFlag firstCategory, ProgressionCategoryFlag category )
        {
            // A zero category always returns false here.
            return ((firstCategory & category) != 0);
        }

        public static void Add( this ref ProgressionCategoryFlag firstCategory, ProgressionCategoryFlag category )
        {
            firstCategory = firstCategory | category;
        }
		
        public static void Remove( this ref ProgressionCategoryFlag firstCategory, ProgressionCategoryFlag category )
        {
            if (firstCategory.Has( category ))
            {
                // The Has check guarantees that every bit of category is set, so XOR clears
                // exactly those bits. If only some of them are set, the value is left unchanged.
                firstCategory = firstCategory ^ category;
            }
        }

        public static ProgressionCategoryFlag[] AllFlags( this ProgressionCategoryFlag category )
        {
			s_flagList.Clear();

            // Any zero-valued enum member passes Has for every input, so it would appear in every
            // result.
            foreach (ProgressionCategoryFlag flag in Enum.GetValues( typeof( ProgressionCategoryFlag ) ))
            {
                if (category.Has( flag ))
                {
					s_flagList.Add( flag );
                }
            }

			return s_flagList.ToArray();
        }
    }
}
