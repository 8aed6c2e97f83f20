/*
 * Describes one perk upgrade level: its price list and its value.
 */
using System;

namespace ExampleProject.DTO
{
    [Serializable]
    public class PerkUpgradeLevel
    {
        public CurrencyPrice[] Price;
        public float Value;
    }
}
