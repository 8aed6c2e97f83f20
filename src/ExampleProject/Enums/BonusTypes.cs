/*
 * Byte codes for pickups, grouped by range: weapons 10 to 95, health 120, bombs 200 to 210,
 * currency 230 and 235.
 */
namespace ExampleProject.Enums
{
    public enum BonusTypes : byte
    {
        WeaponSword1 = 10, WeaponSword2 = 11, WeaponAxe = 12, 
        WeaponPistol = 20, WeaponUZI = 30, WeaponSMG = 40, WeaponRifle = 50, WeaponShotgun = 60,
        WeaponRailgun = 65, WeaponMinigun = 70, WeaponFlamer = 75, WeaponLighter = 80, WeaponLaser = 85, WeaponRocketLauncher = 90, WeaponGrenadeLauncher = 95,
        Health = 120,
        /// <summary>
        /// BombTypes copies these five values.
        /// </summary>
        BombParticlesCircle = 200, BombParticlesSpiral = 203, BombParticlesRandom = 207, BombParticlesRay = 209, BombWave = 210,
        CurrencySimple = 230, CurrencySpecial = 235
    }
}
