namespace Assets.Scripts.Player.Weapons
{
    // Warnings:
    //  1. Never reorder existing elements from this list or change their number
    //  2. When creating new weapon type - add new element at the end of the list and do not forget to increase 'Size' property in Unity field of this enum
    public enum WeaponType
    {
        /// <summary>
        /// None is 0, the default value.
        /// </summary>
        None,
        Sword,
        Bomb,
        Axe,
		Knives
    }
}
