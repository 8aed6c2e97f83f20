namespace ExampleProject.EnumsLocalized
{
    /// <summary>
    /// Supporting class to make localization easier. Using this enum as ES3LocalizIds for weapon names. Subclass of LocalizationIds class.
    /// </summary>
    public enum WeaponNames
    {
        /// <summary>
        /// From Railgun on, values equal WeaponIDs; earlier ones differ, for example Pistol is 30
        /// here and 20 there.
        /// </summary>
        Sword1 = 10, 
        Sword2 = 15,

        Axe = 20,

        Pistol = 30,

        Rifle = 40,
        Shotgun = 50,

        UZI = 60,
        SMG = 70,

        Railgun = 100,
        Minigun = 110,
        Flamer = 120,
        Lighter = 130,
        Laser = 140,
        RocketLauncher = 150,
        GrenadeLauncher = 160,
    }
}
