using System;

namespace Assets.Scripts.DailyQuests
{
    /// <summary>
    /// Bit flags matched as masks.
    /// </summary>
    [Flags]
    // Warnings:
    //  1. Never reorder existing elements from this list or change their number
    //  2. When add new element - add it to the end of the list
    public enum DestroyableObjectType
    {
        Undefined = 0,
        TnT = 1 << 0,
        BigOrc = 1 << 1,
        Boss = 1 << 2,
        Bridge = 1 << 3,
        VolcanoStoneBlock = 1 << 4,
        ShieldOrc = 1 << 5,
        ArmedOrc = 1 << 6,
        HairyOrc = 1 << 7,
        HelmetOrc = 1 << 8,
        /// <summary>
        /// 482 in all; it does not include Boss or the non-orc types.
        /// </summary>
        Orc = HelmetOrc | ShieldOrc | ArmedOrc | HairyOrc | BigOrc // Any orc
    }
}
