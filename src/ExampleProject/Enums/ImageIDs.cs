namespace ExampleProject.Enums
{
    /// <summary>
    /// Values with "10-s step" just for logical ordering.
    /// </summary>
    public enum ImageIDs
    {
        // HUD Icons
        HealthICO = 1,
        SpeedICO = 2,
        RegenerationICO = 3,

        // Weapon Icons
        WeaponSword = 21,
        WeaponSword2 = 22,
        Axe1 = 23,
        Pistol = 25,
        Uzi = 28,
        Smg = 32,
        Rifle = 36,
        ShotGun = 40,
        /// <summary>
        /// The later weapon icons sit at 80 to 86, outside the 21 to 40 block above.
        /// </summary>
        Railgun = 80,
        Minigun = 81,
        Flamer = 82,
        Lighter = 83,
        Laser = 84,
        RocketLauncher = 85,
        GrenadeLauncher = 86,

        // Weapon Bullets
        MeleeBullet = 46,
        PistolBullet = 47,
        UziBullet = 50,
        SmgBullet = 54,
        RifleBullet = 58,
        ShotGunBullet = 62,
        RailgunBullet = 90,
        MinigunBullet = 91,
        FlamerBullet = 92,
        LighterBullet = 93,
        LaserBullet = 94,
        RocketLauncherBullet = 95,
        GrenadeLauncherBullet = 96,

        //Reward screen icons
        KillsNormal = 65,
        KillsBosses = 66,
        CurrencyCollected = 67,
        LevelFinishedBonus = 68,

        //Perks
        //Warrior
        FastBullets = 101,
        FastReload = 102,
        BulletStormWarrior = 103,        //Rearm
        HightVoltage = 104,
        SharpShooterWarrior = 105,

        //Scout
        Sprinter = 121,
        Regeneration = 122,
        DoubleHangGun = 123,
        PoisonBullets = 124,
        SharpShooterScout = 125,

        //Tank
        BulletStormTank = 141,
        AmmoManiac = 142,               //Immortal
        StrongBody = 143,               //Rage
        FireBullets = 144,
        BombCarusel = 145,

        // Currency. The first value is same as object ID in AR counterpart
        CoinsSilver = 230,

        CoinsRed = 231,
        CoinsBlue = 232,
        CoinsGreen = 233,

        //Character types
        Warrior = 240,
        Scout = 241,
        Berserc = 242,
    }
}
