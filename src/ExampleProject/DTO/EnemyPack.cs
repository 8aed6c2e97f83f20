/*
 * Describes a batch of enemies of one type and weighs how hard it is.
 */
using System;
using System.Collections.Generic;
using ExampleProject.Enums;

namespace ExampleProject.DTO
{
    /// <summary>
    /// EnemyCount enemies of one type, spawned at SpawnFrequencyPerSecond.
    /// </summary>
    [Serializable]
    public class EnemyPack
    {
        public EnemyTypes EnemyType;
        public int EnemyCount;
        public float SpawnFrequencyPerSecond;

        public float GetPackComplexity(Dictionary<EnemyTypes, float> complexities)
        {
            // Count times the type's weight: 5 enemies at 1.5 give 7.5. A type missing from the
            // dictionary throws KeyNotFoundException.
            return EnemyCount * complexities[EnemyType];
        }

        public override string ToString()
        {
            return string.Format("{0} x{1} at {2}/s", EnemyType, EnemyCount, SpawnFrequencyPerSecond);
        }
    }
}
