namespace ExampleProject.Enums
{
    /// <summary>
    /// Every network object that should be instantiated via photon/ esp network module. MUST have "_Net" ending. And enumeration should be the same as name, +- spaces (bcs in network data has no spaces).
    /// </summary>
    public enum NetworkPrefabsList : byte
    {
        /// <summary>
        /// Members after an explicit value continue implicitly: CharacterFemale_Net is 11 and
        /// CharacterTank_Net is 12.
        /// </summary>
        CharacterMale2set_Net = 10, CharacterFemale_Net, CharacterTank_Net,

        /// <summary>
        /// UI Testing Only
        /// </summary>
        CharacterTestUi1 = 15, CharacterTestUi2, CharacterTestUi3,

        GameSynchronizer = 20,

        /// <summary>
        /// Effects step by two from 50.
        /// </summary>
        BombWaveEffect = 50, BombEffect = 52, NapalmEffect = 54, BombElectro = 56,

        /// <summary>
        /// Projectiles step by two from 100, except Projectile11Mortar at 125. All values must stay
        /// within the byte range.
        /// </summary>
        Projectile01Yellow = 100, Projectile02White = 102, Projectile03Red = 104, Projectile04BombYellow = 106, Projectile05NapalmYellow = 108, ProjectileSwordWhite = 110, Projectile06Laser = 112, Projectile07Lighter = 114, Projectile08RailRed = 116, Projectile09Rocket = 118, Projectile10Flamer = 120, Projectile11Mortar = 125,

        ProjectileEnemy01Yellow = 130, ProjectileEnemy02White = 135, ProjectileEnemy03Red = 140,

        BombElectroShort = 150
    }
}
