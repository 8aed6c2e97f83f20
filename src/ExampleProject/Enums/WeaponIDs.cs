/*
 * Byte weapon identifiers, mostly ten apart; Sword2 has no value of its own and gets 11, one after
 * Sword1.
 */
namespace ExampleProject.Enums
{
    /// <summary>
    /// ONLY ORDER EXEPTIONS!
    /// </summary>
    public enum WeaponIDs : byte
    {
        Sword1 = 10, Sword2, Axe = 12, Pistol = 20, UZI = 30, SMG = 40, Rifle = 50, Shotgun = 60, Railgun = 100, Minigun = 110, Flamer = 120, Lighter = 130, Laser = 140, RocketLauncher = 150, GrenadeLauncher = 160
    }
}
