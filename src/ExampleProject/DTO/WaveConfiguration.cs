/*
 * Describes a wave as an array of spawn areas. ToString joins the area count with each area's
 * text, and GetWaveComplexity adds up each area's complexity using the given per-enemy-type table.
 */
using System;
using System.Collections.Generic;
using ExampleProject.Enums;
using UnityEngine;

namespace ExampleProject.DTO
{
    [Serializable]
    public class WaveConfiguration
    {
        public AreaSpawnConfiguration[] Areas;

        public override string ToString()
        {
            string total = string.Format("Areas count: {0}", Areas.Length);
            for (var i = 0; i < Areas.Length; i++)
            {
                // For two areas the result is "Areas count: 2 [a] [b]", where a and b are the
                // areas' own texts.
                total += " [" + Areas[i].ToString() + "]";
            }
            return total;
        }

        public float GetWaveComplexity(Dictionary<EnemyTypes, float> complexities)
        {
            var total = 0f;
            
            
            for (int i = 0; i < Areas.Length; i++)
            {
                total+=Areas[i].GetAreaComplexity(complexities);
            }

            return total;
        }
    }
}
