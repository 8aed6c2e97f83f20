using System;
using ExampleProject.Enums;

namespace ExampleProject.DTO
{
    /// <summary>
    /// An enemy type the generator may pick from wave FirstWaveAvailableForSpawn (1-based) on.
    /// </summary>
    [Serializable]
    public class AvailableEnemySettings
    {
        public EnemyTypes EnemyType;
        public int FirstWaveAvailableForSpawn;
    }
}
