namespace Assets.Scripts.DailyQuests
{
    // Warnings:
    //  1. Never reorder existing elements from this list or change their number
    //  2. When add new element - add it to the end of the list
    public enum WorldName
    {
        /// <summary>
        /// Stored by number; append only.
        /// </summary>
        Volcano
    }
}
