using System;
using System.Collections.Generic;
using ExampleProject.Enums;

namespace ExampleProject.DTO
{
    /// <summary>
    /// The enemy packs one spawn area of a wave sends; AreaIndex picks the level's spawn area.
    /// </summary>
    [Serializable]
    public class AreaSpawnConfiguration
    {
        public byte AreaIndex;
        public EnemyPack[] EnemyPacks;

        public float GetAreaComplexity(Dictionary<EnemyTypes, float> complexities)
        {
            float total = 0f;
            for (int i = 0; i < EnemyPacks.Length; i++)
                total += EnemyPacks[i].GetPackComplexity(complexities);
            return total;
        }

        public override string ToString()
        {
            return string.Format("Area {0}: {1}", AreaIndex, string.Join<EnemyPack>(", ", EnemyPacks));
        }
    }
}
