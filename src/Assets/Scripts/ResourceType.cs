namespace Assets.Scripts
{
    // Warnings:
    //  1. Never reorder existing elements from this list or change their number
    //  2. When creating new resource - add new element at the end of the list and do not forget to increase 'Size' property in Unity field of this enum 
    public enum ResourceType
    {
        /// <summary>
        /// Values are stored by number, so new types go last.
        /// </summary>
        Coins,
        Crowns,
        Stars
    }
}
