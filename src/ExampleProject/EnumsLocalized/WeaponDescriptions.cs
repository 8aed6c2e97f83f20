/*
 * Localization keys for weapon description lines: each weapon owns a block of ten, and the ones
 * digit numbers the line within it.
 */
namespace ExampleProject.EnumsLocalized
{
    /// <summary>
    /// Supporting class to make localization easier. Using this enum as ES3LocalizIds for buttons. Subclass of LocalizationIds class.
    /// </summary>
    public enum WeaponDescriptions
    {
        /// <summary>
        /// The three melee weapons have two lines each; the others have three.
        /// </summary>
        Sword1Desc1 = 10, 
        Sword1Desc2 = 11,

        Sword2Desc1 = 20, 
        Sword2Desc2 = 21,

        AxeDesc1 = 30, 
        AxeDesc2 = 31,

        PistolDesc1 = 40, 
        PistolDesc2 = 41, 
        PistolDesc3 = 42,

        /// <summary>
        /// These bases differ from the weapon enums: Rifle is 50 here and in WeaponIDs but 40 in
        /// WeaponNames, and UZI is 70 here, 30 in WeaponIDs and 60 in WeaponNames.
        /// </summary>
        RifleDesc1 = 50, 
        RifleDesc2 = 51, 
        RifleDesc3 = 52,

        ShotgunDesc1 = 60, 
        ShotgunDesc2 = 61, 
        ShotgunDesc3 = 62,

        UZIDesc1 = 70, 
        UZIDesc2 = 71, 
        UZIDesc3 = 72,

        SMGDesc1 = 80, 
        SMGDesc2 = 81, 
        SMGDesc3 = 82,

        /// <summary>
        /// From Railgun onward, the bases 100 to 160 match WeaponIDs and WeaponNames.
        /// </summary>
        Railgun1 = 100, 
        Railgun2 = 101, 
        Railgun3 = 102,

        Minigun1 = 110, 
        Minigun2 = 111, 
        Minigun3 = 112,

        Flamer1 = 120, 
        Flamer2 = 121, 
        Flamer3 = 122,

        Lighter1 = 130, 
        Lighter2 = 131, 
        Lighter3 = 132,

        Laser1 = 140, 
        Laser2 = 141, 
        Laser3 = 142,

        RocketLauncher1 = 150, 
        RocketLauncher2 = 151,
        RocketLauncher3 = 152,

        GrenadeLauncher1 = 160, 
        GrenadeLauncher2 = 161, 
        GrenadeLauncher3 = 162
    }
}
