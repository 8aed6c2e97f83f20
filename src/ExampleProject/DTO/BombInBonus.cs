using System;
using ExampleProject.Enums;

namespace ExampleProject.DTO
{
    /// <summary>
    /// The bomb that a bomb bonus sets off when picked up.
    /// </summary>
    [Serializable]
    public class BombInBonus
    {
        public BonusTypes BonusActivator;
        public BombSettings BombSettings;
    }
}
