/*
 * Holds a weapon's magazine size, interval between shots and reload time.
 */
using System;

namespace AvatarOnslaught
{
    class Weapon
    {
        public int CatridgeSize = 10;
        public TimeSpan RateOfFire = TimeSpan.FromSeconds(0.10f);
        public TimeSpan ReloadTime = TimeSpan.FromSeconds(3);

    }
}
