namespace Assets.Scripts.DailyQuests
{
    // Warnings:
    //  1. Never reorder existing elements from this list or change their number
    //  2. When add new element - add it to the end of the list
    public enum QuestType
    {
        CompleteCombo,
        CompleteWorld,
        Destroy,
        FindObject,
		/// <summary>
		/// 4 has no member; Dash is fixed at 5.
		/// </summary>
		Dash = 5
    }
}
