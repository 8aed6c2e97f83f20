/*
 * Gives each game sound a unique integer id, grouped by event: weapon fire and reload, coins,
 * bonus pickups and drops, enemy actions, level flow, interface, spending, music, character and
 * projectile sounds. Ranges leave gaps, such as 9 to 12 and 146 to 199, and no member is 0, so
 * default(AudioIDs) names no sound.
 */
using UnityEngine;

namespace ExampleProject.Enums
{
    public enum AudioIDs : int
    {
        /// <summary>
        /// The first eight weapons in this order, Sword1 through Rifle, repeat in the same order in
        /// the reload, pickup, drop and projectile groups.
        /// </summary>
        CharacterFiredSword1 = 1,
        CharacterFiredSword2 = 2,
        CharacterFiredAxe = 3,
        CharacterFiredPistol = 4,
        CharacterFiredUZI = 5,
        CharacterFiredSMG = 6,
        CharacterFiredShotgun = 7,
        CharacterFiredRifle = 8,

        /// <summary>
        /// Reload ids are fire ids plus 12: Pistol fires at 4 and reloads at 16.
        /// </summary>
        CharacterReloadSword1 = 13,
        CharacterReloadSword2 = 14,
        CharacterReloadAxe = 15,
        CharacterReloadPistol = 16,
        CharacterReloadUZI = 17,
        CharacterReloadSMG = 18,
        CharacterReloadShotgun = 19,
        CharacterReloadRifle = 20,

        /// <summary>
        /// Coin order here is Silver, Blue, Green, Red, while the MoneySpent group uses Silver,
        /// Red, Blue, Green, so no single offset maps one group to the other.
        /// </summary>
        CoinCollectedSilver = 21,
        CoinCollectedBlue = 22,
        CoinCollectedGreen = 23,
        CoinCollectedRed = 24,

        /// <summary>
        /// Pickup bonuses span 25 to 38 in the order bombs, health, weapons.
        /// </summary>
        BonusPickedUpBombParticlesCircle = 25,
        BonusPickedUpBombParticlesRandom = 26,
        BonusPickedUpBombParticlesRay = 27,
        BonusPickedUpBombParticlesSpiral = 28,
        BonusPickedUpBombWave = 29,

        BonusPickedUpHealth = 30,

        BonusPickedUpWeaponSword1 = 31,
        BonusPickedUpWeaponSword2 = 32,
        BonusPickedUpWeaponAxe = 33,
        BonusPickedUpWeaponPistol = 34,
        BonusPickedUpWeaponUZI = 35,
        BonusPickedUpWeaponSMG = 36,
        BonusPickedUpWeaponShotgun = 37,
        BonusPickedUpWeaponRifle = 38,

        /// <summary>
        /// Each drop id is its pickup id plus 14: Health 30 becomes 44, and WeaponRifle 38 becomes
        /// 52.
        /// </summary>
        BonusDroppedBombParticlesCircle = 39,
        BonusDroppedBombParticlesRandom = 40,
        BonusDroppedBombParticlesRay = 41,
        BonusDroppedBombParticlesSpiral = 42,
        BonusDroppedBombWave = 43,

        BonusDroppedHealth = 44,

        BonusDroppedWeaponSword1 = 45,
        BonusDroppedWeaponSword2 = 46,
        BonusDroppedWeaponAxe = 47,
        BonusDroppedWeaponPistol = 48,
        BonusDroppedWeaponUZI = 49,
        BonusDroppedWeaponSMG = 50,
        BonusDroppedWeaponShotgun = 51,
        BonusDroppedWeaponRifle = 52,

        /// <summary>
        /// Enemies 1 to 5 take five consecutive ids per action, in the order fired, hitted, died,
        /// run, spawn, running from 53 to 77.
        /// </summary>
        EnemyFiredEnemy1 = 53,
        EnemyFiredEnemy2 = 54,
        EnemyFiredEnemy3 = 55,
        EnemyFiredEnemy4 = 56,
        EnemyFiredEnemy5 = 57,

        /// <summary>
        /// Enemies 6 to 11 sit in blocks of ten from 200, one block per action: fired 200, hitted
        /// 210, died 220, run 230, spawn 240. For example, EnemyDiedEnemy8 is 220 + 2.
        /// </summary>
        EnemyFiredEnemy6 = 200,
        EnemyFiredEnemy7 = 201,
        EnemyFiredEnemy8 = 202,
        EnemyFiredEnemy9 = 203,
        EnemyFiredEnemy10 = 204,
        EnemyFiredEnemy11 = 205,

        EnemyHittedEnemy1 = 58,
        EnemyHittedEnemy2 = 59,
        EnemyHittedEnemy3 = 60,
        EnemyHittedEnemy4 = 61,
        EnemyHittedEnemy5 = 62,

        EnemyHittedEnemy6 = 210,
        EnemyHittedEnemy7 = 211,
        EnemyHittedEnemy8 = 212,
        EnemyHittedEnemy9 = 213,
        EnemyHittedEnemy10 = 214,
        EnemyHittedEnemy11 = 215,

        EnemyDiedEnemy1 = 63,
        EnemyDiedEnemy2 = 64,
        EnemyDiedEnemy3 = 65,
        EnemyDiedEnemy4 = 66,
        EnemyDiedEnemy5 = 67,

        EnemyDiedEnemy6 = 220,
        EnemyDiedEnemy7 = 221,
        EnemyDiedEnemy8 = 222,
        EnemyDiedEnemy9 = 223,
        EnemyDiedEnemy10 = 224,
        EnemyDiedEnemy11 = 225,

        EnemyRunEnemy1 = 68,
        EnemyRunEnemy2 = 69,
        EnemyRunEnemy3 = 70,
        EnemyRunEnemy4 = 71,
        EnemyRunEnemy5 = 72,

        EnemyRunEnemy6 = 230,
        EnemyRunEnemy7 = 231,
        EnemyRunEnemy8 = 232,
        EnemyRunEnemy9 = 233,
        EnemyRunEnemy10 = 234,
        EnemyRunEnemy11 = 235,

        EnemySpawnEnemy1 = 73,
        EnemySpawnEnemy2 = 74,
        EnemySpawnEnemy3 = 75,
        EnemySpawnEnemy4 = 76,
        EnemySpawnEnemy5 = 77,

        EnemySpawnEnemy6 = 240,
        EnemySpawnEnemy7 = 241,
        EnemySpawnEnemy8 = 242,
        EnemySpawnEnemy9 = 243,
        EnemySpawnEnemy10 = 244,
        EnemySpawnEnemy11 = 245,

        NewWave = 78,
        WaveCompleted = 79,
        GameOver = 80,
        LevelFinished = 81,

        /// <summary>
        /// Window sounds come as opened and closed triples for Screen, Popup and VR_HUD, and each
        /// closed id is its opened id plus 3.
        /// </summary>
        InterfaceButtonClicked = 82,
        InterfaceButtonHover = 83,
        InterfaceUpgradeBought = 84,
        InterfaceWindowOpenedScreen = 85,
        InterfaceWindowOpenedPopup = 86,
        InterfaceWindowOpenedVR_HUD = 87,
        InterfaceWindowClosedScreen = 88,
        InterfaceWindowClosedPopup = 89,
        InterfaceWindowClosedVR_HUD = 90,

        MoneySpentSilver = 91,
        MoneySpentRed = 92,
        MoneySpentBlue = 93,
        MoneySpentGreen = 94,

        Music_MainMenu = 95,

        /// <summary>
        /// Music_LevelN equals 95 + N, so Music_Level10 is 105, and 95 itself is the main menu.
        /// </summary>
        Music_Level1 = 96,
        Music_Level2 = 97,
        Music_Level3 = 98,
        Music_Level4 = 99,
        Music_Level5 = 100,
        Music_Level6 = 101,
        Music_Level7 = 102,
        Music_Level8 = 103,
        Music_Level9 = 104,
        Music_Level10 = 105,

        /// <summary>
        /// Each character class holds four ids in the order Hitted, Died, Run, Idle: Warrior from
        /// 106, Scout from 110, Berserk from 114.
        /// </summary>
        CharacterWarriorHitted = 106,
        CharacterWarriorDied = 107,
        CharacterWarriorRun = 108,
        CharacterWarriorIdle = 109,

        CharacterScoutHitted = 110,
        CharacterScoutDied = 111,
        CharacterScoutRun = 112,
        CharacterScoutIdle = 113,

        CharacterBerserkHitted = 114,
        CharacterBerserkDied = 115,
        CharacterBerserkRun = 116,
        CharacterBerserkIdle = 117,

        /// <summary>
        /// The seven later weapons, Railgun through GrenadeLauncher, keep one order across fire,
        /// reload, pickup and drop, and each group starts seven ids after the previous one.
        /// </summary>
        CharacterFiredRailgun = 118,
        CharacterFiredMinigun = 119,
        CharacterFiredFlamer = 120,
        CharacterFiredLighter = 121,
        CharacterFiredLaser = 122,
        CharacterFiredRocketLauncher = 123,
        CharacterFiredGrenadeLauncher = 124,

        CharacterReloadRailgun = 125,
        CharacterReloadMinigun = 126,
        CharacterReloadFlamer = 127,
        CharacterReloadLighter = 128,
        CharacterReloadLaser = 129,
        CharacterReloadRocketLauncher = 130,
        CharacterReloadGrenadeLauncher = 131,

        BonusPickedUpWeaponRailgun = 132,
        BonusPickedUpWeaponMinigun = 133,
        BonusPickedUpWeaponFlamer = 134,
        BonusPickedUpWeaponLighter = 135,
        BonusPickedUpWeaponLaser = 136,
        BonusPickedUpWeaponRocketLauncher = 137,
        BonusPickedUpWeaponGrenadeLauncher = 138,

        BonusDroppedWeaponRailgun = 139,
        BonusDroppedWeaponMinigun = 140,
        BonusDroppedWeaponFlamer = 141,
        BonusDroppedWeaponLighter = 142,
        BonusDroppedWeaponLaser = 143,
        BonusDroppedWeaponRocketLauncher = 144,
        BonusDroppedWeaponGrenadeLauncher = 145,

        /// <summary>
        /// Projectile ids run from 501 to 515 across all fifteen weapons. For the first eight, each
        /// equals 500 plus the fire id, so ProjectileDeadPistol is 504 against CharacterFiredPistol
        /// at 4.
        /// </summary>
        ProjectileDeadSword1 = 501,
        ProjectileDeadSword2 = 502,
        ProjectileDeadAxe = 503,
        ProjectileDeadPistol = 504,
        ProjectileDeadUZI = 505,
        ProjectileDeadSMG = 506,
        ProjectileDeadShotgun = 507,
        ProjectileDeadRifle = 508,
        ProjectileDeadRailgun = 509,
        ProjectileDeadMinigun = 510,
        ProjectileDeadFlamer = 511,
        ProjectileDeadLighter = 512,
        ProjectileDeadLaser = 513,
        ProjectileDeadRocketLauncher = 514,
        ProjectileDeadGrenadeLauncher = 515,

        /// <summary>
        /// Bomb carousel sounds take 601 to 603, in the order Berserk, Scout, Warrior.
        /// </summary>
        CharacterBombCaruselBerserk = 601,
        CharacterBombCaruselScout = 602,
        CharacterBombCaruselWarrior = 603
    }
}
