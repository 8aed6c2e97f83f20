namespace ExampleProject.Enums
{
    /// <summary>
    /// Op codes for network module. All values should start with "Startbyte", just for logical ordering to easier understand whether code is in use somewhere or not
    /// </summary>
    public enum OpCodes
    {
        //general
        Restart = 2,
        TimeSynchronize = 3,

        //player
        PlayerJoined = 5,
        /// <summary>
        /// Player codes run 5 to 9; a new one at 10 would collide with ProjectileStart.
        /// </summary>
        PlayerMoved = 6,
        PlayerDead = 7,
        PlayerRevived = 8,
        PlayerWeaponChanged = 9,

        //projectiles
        ProjectileStart = 10,

        //bonuses
        BombSpawn = 20,
        BonusSpawn = 30,
        BonusRemove = 31,

        //enemies
        EnemyHit = 50,
        EnemyDeath = 51,
        EnemyOwner = 52,

        //enemies - sync
        EnemyDeathList = 53,
        /// <summary>
        /// The sync lists share the enemy block, which ends at 54.
        /// </summary>
        EnemyStateList = 54
    }
}
