/*
 * Causes of death as bit flags: Weapon is 2+4+8+16 = 30, and Any is 127.
 */
using System;

namespace Assets.Scripts
{
    [Flags]
    public enum DeathType
    {
        Undefined = 0,
        TnT = 1,
        Sword = 2,
		Axe = 4,
		Knife = 8,
		Bomb = 16,
		Weapon = 30,
        Abyss = 32,
        Windmill = 64,
        Any = 127
    }
}
