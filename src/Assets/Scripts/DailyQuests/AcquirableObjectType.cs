using System;

namespace Assets.Scripts.DailyQuests
{
    /// <summary>
    /// Single bits; 1, 2 and 8 are not used.
    /// </summary>
    [Flags]
    // Warnings:
    //  1. Never reorder existing elements from this list or change their number
    //  2. When creating new element - add it to the end of the list
    public enum AcquirableObjectType
    {
        Undefined = 0,
        Chest = 1 << 2,
        Sword = 1 << 4,
        Axe = 1 << 5,
        Knives = 1 << 6,
        Bomb = 1 << 7,
        /// <summary>
        /// Mask of all four weapons, equal to 240.
        /// </summary>
        Weapon = Sword | Axe | Knives | Bomb
    }
}
