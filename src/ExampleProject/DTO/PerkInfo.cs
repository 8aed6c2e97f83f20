/*
 * Holds a perk's configuration for one character type: its description, image, affected stat and
 * an array of upgrade levels.
 */
using System;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;

namespace ExampleProject.DTO
{
    [Serializable]
    public class PerkInfo
    {
        public CharacterTypes CharacterType;
        public PerkIDs PerkID;
        public PerkDescriptions PerkDescription;
        public ImageIDs PerkImageID;
        public CharacterStatTypes AffectedCharacterStatType;
        public PerkUpgradeLevel[] UpgradeLevels;
        
    }
}
