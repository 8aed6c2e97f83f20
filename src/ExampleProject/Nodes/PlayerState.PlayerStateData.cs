/*
 * Holds a player's saved state (id, language, name, unlocked level count, selected character,
 * currency balances, perk levels and derived character stats) and keeps it matched to the current
 * game settings. ApplyDataFromSnapshot loads a saved snapshot and TakeSnapshot produces one. Level
 * completion adds currency rewards and may unlock the next level, and BuyPerk spends currency to
 * raise a perk level. Before most reads or writes, MakeSureAllDictionariesAreFilled reshapes the
 * dictionaries to the configured perks, currencies and stat types. RecalcCharacterStats then
 * rebuilds stats from the character's defaults plus its bought perks, and GetFreshDataPack hands
 * out each value's FreshValue.
 */
using System;
using System.Collections.Generic;

using ExampleProject.Enums;
using ExampleProject.Data;
using ExampleProject.Interfaces;

namespace ExampleProject.Nodes
{
    public partial class PlayerState
    {
        private class PlayerStateData
        {
            /// <summary>
            /// Source of perk definitions, the currency list and per-character defaults; the perk,
            /// currency and stat methods dereference it, so a null here makes them throw.
            /// </summary>
            private DTO.GameSettings currentGameSettings;
            private uint id;
            private UnityEngine.SystemLanguage language;
            private EasyStartPack.HelperClasses.FreshKeeper<string> name = new EasyStartPack.HelperClasses.FreshKeeper<string>();
            private EasyStartPack.HelperClasses.FreshKeeper<byte> unlockedLevelsCount = new EasyStartPack.HelperClasses.FreshKeeper<byte>();
            private EasyStartPack.HelperClasses.FreshKeeper<EnumsLocalized.CharacterTypes> currentCharacter = new EasyStartPack.HelperClasses.FreshKeeper<EnumsLocalized.CharacterTypes>();

            /// <summary>
            /// Once filled, holds one entry per CharacterStatTypes value; stats with
            /// Flag_IsMultiplier start at 1 and all others at 0.
            /// </summary>
            private Dictionary<CharacterStatTypes, EasyStartPack.HelperClasses.FreshKeeper<float>> currentCharacterStats = new Dictionary<CharacterStatTypes, EasyStartPack.HelperClasses.FreshKeeper<float>>();
            private Dictionary<CurrencyTypes, EasyStartPack.HelperClasses.FreshKeeper<uint>> currencyOwned = new Dictionary<CurrencyTypes, EasyStartPack.HelperClasses.FreshKeeper<uint>>();
            /// <summary>
            /// Level bought per perk, with 0 meaning not bought; level n applies the perk's
            /// UpgradeLevels[n-1], so the level doubles as the index of the next upgrade to buy.
            /// </summary>
            private Dictionary<PerkIDs, EasyStartPack.HelperClasses.FreshKeeper<byte>> perksBought = new Dictionary<PerkIDs, EasyStartPack.HelperClasses.FreshKeeper<byte>>();


            internal PlayerStateData( DTO.GameSettings currentGameSettings )
            {
                ApplyGameSettings(currentGameSettings);
            }

            internal void ApplyGameSettings( DTO.GameSettings currentGameSettings )
            {
                this.currentGameSettings = currentGameSettings;
            }

            /// <summary>
            /// Scalar fields are overwritten directly, while the dictionaries are filled first so
            /// only keys present in the current settings can receive saved values.
            /// </summary>
            internal void ApplyDataFromSnapshot( DTO.PlayerStateSnapshot snapshot )
            {
                id = snapshot.Id;
                language = snapshot.Language;
                name.Value = snapshot.Name;
                unlockedLevelsCount.Value = snapshot.UnlockedLevelsCount;
                currentCharacter.Value = snapshot.CurrentCharacter;
                // Filling first guarantees a keeper for every configured perk and currency; a
                // currency missing from the snapshot keeps its existing balance, or 0 if its
                // keeper was just added.
                MakeSureAllDictionariesAreFilled();
                // A null CurrencyOwned leaves all balances as they were.
                if (snapshot.CurrencyOwned != null)
                {
                    foreach (var item in snapshot.CurrencyOwned)
                    {
                        // A saved currency no longer listed in the settings has no key here and is
                        // dropped.
                        if (currencyOwned.ContainsKey(item.Key))
                            currencyOwned[item.Key].Value = item.Value;
                    }
                }
                if (snapshot.PerksBought != null)
                {
                    foreach (var item in snapshot.PerksBought)
                    {
                        if (perksBought.ContainsKey(item.Key))
                            perksBought[item.Key].Value = item.Value;
                    }

                    // Perks the snapshot does not mention are reset to 0, so a non-null
                    // PerksBought fully replaces perk levels, unlike currencies, which keep their
                    // prior balance when absent.
                    PerkIDs[] types = (PerkIDs[])Enum.GetValues(typeof(PerkIDs));
                    foreach (var type in types)
                    {
                        if(!snapshot.PerksBought.ContainsKey(type) && perksBought.ContainsKey(type))
                        {
                            perksBought[type].Value = 0;
                        }
                    }
                }
                // Stats depend on the character and perk levels just loaded, so they are rebuilt
                // last.
                RecalcCharacterStats();
            }


            /// <summary>
            /// Copies the keepers' current values into new plain dictionaries, so the snapshot
            /// holds uint and byte values rather than the internal keepers.
            /// </summary>
            internal DTO.PlayerStateSnapshot TakeSnapshot()
            {
                // Filling first makes the snapshot list every configured perk and currency, with 0
                // for ones never changed.
                MakeSureAllDictionariesAreFilled();
                Dictionary<CurrencyTypes, uint> currencyOwned = new Dictionary<CurrencyTypes, uint>();
                foreach (var keyer in this.currencyOwned)
                {
                    currencyOwned[keyer.Key] = keyer.Value.Value;
                }

                Dictionary<PerkIDs, byte> perksBought = new Dictionary<PerkIDs, byte>();
                foreach (var keyer in this.perksBought)
                {
                    perksBought[keyer.Key] = keyer.Value.Value;
                }

                return new DTO.PlayerStateSnapshot()
                {
                    Id = id,
                    Language = language,
                    Name = name.Value,
                    UnlockedLevelsCount = unlockedLevelsCount.Value,
                    CurrencyOwned = currencyOwned,
                    PerksBought = perksBought,
                    CurrentCharacter = currentCharacter.Value,
                };
            }

            internal void SetNewName( string newName )
            {
                name.Value = newName;
            }

            internal void SetNewLanguage( UnityEngine.SystemLanguage newLanguage )
            {
                language = newLanguage;
            }

            /// <summary>
            /// The selected character decides which defaults and which perks apply, so stats are
            /// recomputed right after the change.
            /// </summary>
            internal void SetNewCharacter( EnumsLocalized.CharacterTypes newCharacterType )
            {
                currentCharacter.Value = newCharacterType;

                MakeSureAllDictionariesAreFilled();
                RecalcCharacterStats();
            }

            internal void OnGameLevelCompleted( GameProgressAggregator gameProgressAggregator )
            {
                MakeSureAllDictionariesAreFilled();
                // The aggregator's result for these settings is an array of per-currency entries,
                // and each Total is added to the matching balance.
                var gameResult = ((iGameProgressAggregator)gameProgressAggregator).GetGameResult(currentGameSettings);
                for (int i = 0; i < gameResult.Length; i++)
                {
                    currencyOwned[gameResult[i].CurrencyType].Value += gameResult[i].Total;
                }

                // Only a completed level in normal mode unlocks the next one; other results or
                // modes still keep the currency rewards added above.
                if(gameProgressAggregator.CurrentGameResult.Value == GameResults.LevelCompleted &&
                    gameProgressAggregator.GameMode == GameModes.Normal)
                {
                    // Example: finishing level 3 with 2 levels unlocked gives levelToUnlock 4 and
                    // raises the count to 4, while replaying level 1 afterwards gives 2 and leaves
                    // 4 unchanged.
                    byte levelToUnlock = gameProgressAggregator.LevelNumber;
                    levelToUnlock++;
                    if(levelToUnlock > unlockedLevelsCount.Value)
                    {
                        unlockedLevelsCount.Value = levelToUnlock;
                    }
                }
            }

            /// <summary>
            /// Does nothing for a perk missing from settings, one already at its top level, or one
            /// the player cannot afford; otherwise it charges the next level's price, raises the
            /// level by one, raises events and recomputes stats.
            /// </summary>
            internal void BuyPerk(PerkIDs perkID)
            {
                DTO.PerkInfo info = Array.Find(currentGameSettings.Perks, x => x.PerkID == perkID);
                if(info != null)
                {
                    MakeSureAllDictionariesAreFilled();
                    // A level of 0 buys UpgradeLevels[0]; once the level equals
                    // UpgradeLevels.Length the perk is maxed and the check below skips the
                    // purchase.
                    byte currentencLevelUpgrade = perksBought[info.PerkID].Value;
                    if(currentencLevelUpgrade < info.UpgradeLevels.Length)
                    {
                        DTO.PerkUpgradeLevel perkUpgradeLevel = info.UpgradeLevels[currentencLevelUpgrade];
                        bool hasMoney = true;
                        // Every price is checked before any is charged, so a purchase costing
                        // several currencies charges all of them or none.
                        for (int i = 0; i < perkUpgradeLevel.Price.Length; i++)
                        {
                            if(currencyOwned[perkUpgradeLevel.Price[i].CurrencyType].Value < perkUpgradeLevel.Price[i].Price)
                            {
                                hasMoney = false;
                                break;
                            }
                        }

                        if (hasMoney == false)
                        {
                            // not enough money
                            return;
                        }

                        for (int i = 0; i < perkUpgradeLevel.Price.Length; i++)
                        {
                            // Each charge also raises a MoneySpent event with its currency and
                            // amount.
                            currencyOwned[perkUpgradeLevel.Price[i].CurrencyType].Value -= (uint)perkUpgradeLevel.Price[i].Price;
                            TriggerEvent.MoneySpent(perkUpgradeLevel.Price[i].CurrencyType, (uint)perkUpgradeLevel.Price[i].Price);
                        }
                        perksBought[info.PerkID].Value ++;

                        // The purchase event fires only after all charges and the level increment
                        // are done.
                        TriggerEvent.InterfaceUpgradeBought(perkID);
                        RecalcCharacterStats();
                    }
                }
            }

            /// <summary>
            /// Builds new dictionaries on each call, after filling, so every configured perk and
            /// currency and every stat type appears with its keeper's FreshValue.
            /// </summary>
            internal PlayerStateFreshDataPack GetFreshDataPack()
            {
                MakeSureAllDictionariesAreFilled();
                Dictionary<PerkIDs, EasyStartPack.HelperClasses.Fresh<byte>> perksBought = new Dictionary<PerkIDs, EasyStartPack.HelperClasses.Fresh<byte>>();
                foreach (var kv in this.perksBought)
                {
                    perksBought[kv.Key] = kv.Value.FreshValue;
                }

                Dictionary<CurrencyTypes, EasyStartPack.HelperClasses.Fresh<uint>> currencyOwned = new Dictionary<CurrencyTypes, EasyStartPack.HelperClasses.Fresh<uint>>();
                foreach (var kv in this.currencyOwned)
                {
                    currencyOwned[kv.Key] = kv.Value.FreshValue;
                }

                Dictionary<CharacterStatTypes, EasyStartPack.HelperClasses.Fresh<float>> currentCharacterStats = new Dictionary<CharacterStatTypes, EasyStartPack.HelperClasses.Fresh<float>>();
                foreach (var kv in this.currentCharacterStats)
                {
                    currentCharacterStats[kv.Key] = kv.Value.FreshValue;
                }


                return new PlayerStateFreshDataPack()
                {
                    Name = name.FreshValue,
                    UnlockedLevelsCount = unlockedLevelsCount.FreshValue,
                    CurrencyOwned = currencyOwned,
                    PerksBought = perksBought,
                    CurrentCharacter = currentCharacter.FreshValue,
                    CurrentCharacterStats = currentCharacterStats,
                };
            }

            /// <summary>
            /// Rebuilds stats in two passes: each stat is reset to the character's configured
            /// value, then each bought perk for this character is applied. A character missing from
            /// settings logs an error and returns early, leaving stats untouched and skipping the
            /// perk pass too.
            /// </summary>
            private void RecalcCharacterStats()
            {
                DTO.CharacterSettings chSettings = Array.Find(currentGameSettings.CharactersSettings, x => x.Type == currentCharacter.Value);
                if (chSettings == null)
                {
                    UnityEngine.Debug.LogError("default values for char " + currentCharacter.Value + " not found");
                    return;
                }
                else
                {
                    CharacterStatTypes[] allStats = (CharacterStatTypes[])Enum.GetValues(typeof(CharacterStatTypes));
                    for (int i = 0; i < allStats.Length; i++)
                    {
                        DTO.PlayerStat pStat = Array.Find(chSettings.Stats, x => x.PlayerStatName == allStats[i]);
                        // An unset stat falls back to 1 for multipliers and 0 otherwise, so later
                        // multiplication or overwriting starts from a neutral value.
                        currentCharacterStats[allStats[i]].Value = pStat != null ? pStat.Value : (allStats[i] & CharacterStatTypes.Flag_IsMultiplier) != 0 ? 1f : 0f;
                    }
                }
                // Perks for other characters or at level 0 are ignored.
                for (int i = 0; i < currentGameSettings.Perks.Length; i++)
                {
                    DTO.PerkInfo perkInfo = currentGameSettings.Perks[i];
                    byte perkLevel = perksBought[perkInfo.PerkID].Value;
                    if (perkInfo.CharacterType == currentCharacter.Value && perkLevel > 0)// perk for this character
                    {
                        // A stored level above the number of upgrade levels is clamped, so the
                        // last upgrade is applied instead of indexing past the array.
                        if(perkLevel > perkInfo.UpgradeLevels.Length)
                        {
                            perkLevel = (byte)perkInfo.UpgradeLevels.Length;
                        }

                        DTO.PerkUpgradeLevel perkUpgradeLevel = perkInfo.UpgradeLevels[perkLevel - 1];
                        // Multiplier stats are scaled by the upgrade value, so perks on one stat
                        // compound, e.g. a default of 1 with values 1.2 and 1.5 gives 1.8. Other
                        // stats are overwritten, so the last matching perk in settings order wins.
                        if ((perkInfo.AffectedCharacterStatType & CharacterStatTypes.Flag_IsMultiplier) != 0)
                        {
                            currentCharacterStats[perkInfo.AffectedCharacterStatType].Value *= perkUpgradeLevel.Value;
                        }
                        else
                        {
                            currentCharacterStats[perkInfo.AffectedCharacterStatType].Value = perkUpgradeLevel.Value;
                        }
                    }
                }
            }


            /// <summary>
            /// Runs the same steps for perks and currencies: list the existing keys, add a zero
            /// keeper for each configured key that is missing, strike configured keys from the
            /// list, then remove whatever remains, so the keys end up matching the settings.
            /// </summary>
            private void MakeSureAllDictionariesAreFilled()
            {
                List<PerkIDs> toRemove = new List<PerkIDs>(perksBought.Keys);
                for (int i = 0; i < currentGameSettings.Perks.Length; i++)
                {
                    DTO.PerkInfo perkInfo = currentGameSettings.Perks[i];

                    if(perksBought.ContainsKey(perkInfo.PerkID) == false)
                    {
                        perksBought.Add(perkInfo.PerkID, new EasyStartPack.HelperClasses.FreshKeeper<byte>(0));
                    }

                    toRemove.Remove(perkInfo.PerkID);
                }

                for (int i = 0; i < toRemove.Count; i++)
                {
                    perksBought.Remove(toRemove[i]);
                }


                List<CurrencyTypes> currenciesToRemove = new List<CurrencyTypes>(currencyOwned.Keys);
                for (int i = 0; i < currentGameSettings.CurrenciesUsed.Length; i++)
                {
                    CurrencyTypes curType = currentGameSettings.CurrenciesUsed[i];
                    if (currencyOwned.ContainsKey(curType) == false)
                    {
                        currencyOwned.Add(curType, new EasyStartPack.HelperClasses.FreshKeeper<uint>(0));
                    }
                    currenciesToRemove.Remove(curType);
                }

                for (int i = 0; i < currenciesToRemove.Count; i++)
                {
                    currencyOwned.Remove(currenciesToRemove[i]);
                }

                
                // Adds a keeper for each stat type not yet present, starting at 1 for multipliers
                // and 0 otherwise.
                List<CharacterStatTypes> currentCharacterToRemove = new List<CharacterStatTypes>(currentCharacterStats.Keys);
                CharacterStatTypes[] allStats = (CharacterStatTypes[])Enum.GetValues(typeof(CharacterStatTypes));
                for (int i = 0; i < allStats.Length; i++)
                {
                    if (currentCharacterStats.ContainsKey(allStats[i]) == false)
                    {
                        currentCharacterStats.Add(allStats[i], new EasyStartPack.HelperClasses.FreshKeeper<float>( (allStats[i] & CharacterStatTypes.Flag_IsMultiplier) != 0 ? 1f : 0f ));
                    }
                    currentCharacterToRemove.Remove(allStats[i]);
                }

                for (int i = 0; i < currenciesToRemove.Count; i++)
                {
                    currencyOwned.Remove(currenciesToRemove[i]);
                }
            }
        }
    }
}
