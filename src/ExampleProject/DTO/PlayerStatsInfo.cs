/*
 * Links a stat type to its image, with a maximum value that defaults to 200.
 */
using System;
using ExampleProject.Enums;

namespace ExampleProject.DTO
{
    [Serializable]
    public class PlayerStatsInfo
    {
        public CharacterStatTypes StatType;
        public ImageIDs Image;
        public int MaxValue = 200;
    }
}
