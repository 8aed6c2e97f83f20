using System;
using ExampleProject.Enums;

namespace ExampleProject.DTO
{
    /// <summary>
    /// SpawnCount enemies of a type that the generator always adds to wave WaveToSpawnIn (1-based).
    /// </summary>
    [Serializable]
    public class ForcedEnemySettings
    {
        public EnemyTypes EnemyType;
        public int WaveToSpawnIn;
        public int SpawnCount;
    }
}
