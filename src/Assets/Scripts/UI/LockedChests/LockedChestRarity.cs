using System;

namespace Assets.Scripts.UI.LockedChests
{
    // Warnings:
    //  1. Never reorder existing elements from this list or change their number
    //  2. When added a new element, do not forget to change LockedChests.LockedChestRaritiesAmount in datatable
    [Serializable]
    public enum LockedChestRarity
    {
        /// <summary>
        /// Stored by number.
        /// </summary>
        Common,
        Rare,
        Epic,

        // Don't spawn chest of this type
        Tutorial
    }
}
