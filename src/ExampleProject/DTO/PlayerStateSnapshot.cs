/*
 * Holds a player's saved state: identity, language, name, unlocked level count, owned currencies,
 * bought perks and current character. GetDefaultSnapshot builds a fresh one from GameSettings.
 */
using System;
using System.Collections.Generic;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using UnityEngine;

namespace ExampleProject.DTO
{
    public class PlayerStateSnapshot{

        public uint Id;
        public SystemLanguage Language;
        public string Name;
        public Byte UnlockedLevelsCount;
        /// <summary>
        /// Keys are unique, so a currency appears at most once, however many default entries name
        /// it.
        /// </summary>
        public Dictionary<CurrencyTypes, uint> CurrencyOwned;
        public Dictionary<PerkIDs, Byte> PerksBought;
        public CharacterTypes CurrentCharacter;
        
        public static PlayerStateSnapshot GetDefaultSnapshot(uint id, string name, CharacterTypes characterType, GameSettings gameSettings)
        {
            // Entries that share a currency type are summed; for example, two entries of one type
            // with prices 100 and 50 give 150.
            var updatedCurrency = new Dictionary<CurrencyTypes, uint>();
            for (int i = 0; i < gameSettings.DefaultPlayerCurrencies.Length; i++)
            {
                var item = gameSettings.DefaultPlayerCurrencies[i];
                if (!updatedCurrency.ContainsKey(item.CurrencyType))
                {
                    updatedCurrency.Add(item.CurrencyType, (uint)item.Price);
                }
                else
                {
                    updatedCurrency[item.CurrencyType]+=(uint) item.Price;
                }
            }

            // A new player starts in English, with one unlocked level and no perks bought.
            return new PlayerStateSnapshot()
            {
                Id = id,
                Language = SystemLanguage.English,
                Name = name,
                UnlockedLevelsCount = 1,
                CurrencyOwned = updatedCurrency,
                PerksBought = new Dictionary<PerkIDs, Byte>(),
                CurrentCharacter = characterType
            };
        }
    }
}
