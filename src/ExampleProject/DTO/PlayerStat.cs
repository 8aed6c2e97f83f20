/*
 * Pairs a character stat type with an integer value.
 */
using System;
using ExampleProject.Enums;


namespace ExampleProject.DTO
{
    [Serializable]
    public class PlayerStat
    {
        public CharacterStatTypes PlayerStatName;
        public int Value;
    }
}
