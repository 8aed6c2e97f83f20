using System;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;

namespace ExampleProject.DTO
{
    /// <summary>
    /// One playable character: its prefabs, avatar, special currency, resistances, base stats and
    /// the bomb its carousel stats fire.
    /// </summary>
    [Serializable]
    public class CharacterSettings
    {
        public CharacterTypes Type;
        public NetworkPrefabsList PrefabForBattle;
        public NetworkPrefabsList PrefabForUI;
        public ImageIDs CharacterAvatar;
        public CurrencyTypes SpecialCurrencyType;
        public ResistanceProfile ResistanceProfile;
        public PlayerStat[] Stats;
        public BombSettings BombCaruselSettings;
    }
}
