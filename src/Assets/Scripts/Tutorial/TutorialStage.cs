namespace Assets.Scripts.Tutorial
{
    /// <summary>
    /// Stages are compared and stored by number.
    /// </summary>
    public enum TutorialStage
    {
        // Warnings:
        //  1. Never reorder existing elements from this list or change their number
        //  2. When create new stage - add it to the end of the list
        None = 0,
        KingsShop = 1,
        Helmets = 2,
        Quests = 3,
        QuestsInProgress = 4,
        Tower = 5,
        TowerWatchNewSpell = 6,
        TowerGetFreeSpell = 7,
        KingsShopComplete = 8,
        LockedChestSlots = 9,
        LockedChestInProgress = 10,
        ReviveStartScreen = 11,
        ReviveGameOverScreen = 12,

        /// <summary>
        /// Set far above the other stages so new stages fit in between.
        /// </summary>
        Complete = 632451,

        /// <summary>
        /// The stage read when none is saved: the same as None.
        /// </summary>
        Unset = None
    }
}
