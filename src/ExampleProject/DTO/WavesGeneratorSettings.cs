/*
 * Configures wave generation: the first wave's complexity, a multiplier for each following wave,
 * and the available and forced enemy settings.
 */
using System;
using UnityEngine;

namespace ExampleProject.DTO
{
    [Serializable]
    public class WavesGeneratorSettings
    {
        public float FirstWaveComplexity;
        public float EveryNextWaveComplexityMultiplier;
        public AvailableEnemySettings[] AvailableEnemies;
        public ForcedEnemySettings[] ForcedEnemies;
    }
}
