/*
 * Byte trigger conditions grouped by source; the groups do not follow numeric order, so no group
 * owns one contiguous range.
 */
namespace ExampleProject.Enums
{
    public enum TriggerConditionTypes : byte
    {
        //Character/Player
        CharacterFired = 0,
        CharacterHitted = 1,
        CharacterDied = 2,
        CharacterRun = 3,
        CharacterIdle = 4,
        CharacterReload = 5,

        /// <summary>
        /// Takes 29, apart from the other character values 0 to 5.
        /// </summary>
        CharacterBombCarusel = 29,

        //Bonuses/Modifications
        CoinCollected = 6,
        BonusPickedUp = 7,
        BonusDropped = 8,

        //Enemies
        EnemyFired = 9,
        EnemyHitted = 10,
        EnemyDied = 11,
        EnemyRun = 12,

        //Waves
        EnemySpawn = 13,
        NewWave = 14,

        /// <summary>
        /// Takes 27 and sits between the wave values 14 and 15.
        /// </summary>
        NewWeaponUsed = 27,

        WaveCompleted = 15,

        //Session/Game - after level completed conditions
        GameOver = 16,
        LevelFinished = 17,

        //Interface
        InterfaceButtonClicked = 18,
        InterfaceButtonHover = 19,

        InterfaceWindowOpened = 20,
        InterfaceWindowClosed = 21,

        InterfaceUpgradeBought = 22,

        //Money
        MoneySpent = 23,

        //Other
        MainMenuLoaded = 24,
        LevelLoaded = 25,

        BombExploded = 26,

        ProjectileDead = 28,

        /// <summary>
        /// 128 is the first byte value with its top bit set; every member above lies between 0 and
        /// 29, below it.
        /// </summary>
        NonCollectingConditionsFirstID = 128
    }
}
