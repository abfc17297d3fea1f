namespace Assets.Scripts.UI.LockedChests
{
    public class KingChestDescription
    {
        /// <summary>
        /// How many king's chests the player has taken, as counted in GameSettings.KingChestsAmount.
        /// </summary>
        public enum KingChestsAmount
        {
            None = 0
        }
    }
}
