/*
 * Stands in for the empty weapon slot. It has no levels and reports type None, and its use, drop
 * and tint calls do nothing, so it needs no prefab or sprites.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public sealed class NoWeapon : Weapon
    {
        public override int MaxLevel
        {
            get { return 0; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.None; }
        }

        public override void Use()
        {
        }

        public override void Drop(Vector3 dropPosition)
        {
        }

        public override void AdjustColor(Color color)
        {
        }
    }
}
