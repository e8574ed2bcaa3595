namespace GolemRumble
{
    /// <summary>
    /// The flight paths of the weapons, numbered as the weapon selection (0 to
    /// Projectile.maxWeaponSelect).
    /// </summary>
    class BasicWeaponUtility
    {
        public enum pathType
        {
            straight = 0,
            zigzagFan = 1,
            fanShot = 2,
            twin_winder = 3,
            backpack = 4,
            zigzag = 5
        }
    }
}
