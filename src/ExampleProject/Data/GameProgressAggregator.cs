/*
 * Holds the running figures of one game session: kills, health, ammo, weapon, camera mode, game
 * state and result, reload progress, death countdown, wave, collected packs, per-weapon upgrade
 * levels and respawn times. Each figure is wrapped in a FreshKeeper, and the explicit
 * iGameProgressAggregator methods hand out that keeper's FreshValue. Game code writes the internal
 * fields directly, while interface users only read. Once the state leaves InProgress,
 * GetGameResult turns the counters into reward lines priced from GameSettings.
 * PlayerStateFreshDataPack groups Fresh views of the player's profile data.
 */
using System.Collections.Generic;
using ExampleProject.DTO;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using ExampleProject.Interfaces;
using ExampleProject.Nodes;
using EasyStartPack.HelperClasses;
using UnityEngine;
using System;
namespace ExampleProject.Data {

	internal class GameProgressAggregator : iGameProgressAggregator {

		#region readonly
		/// <summary>
		/// These stay fixed for the aggregator's lifetime, and GetGameResult uses CharacterType to
		/// look up the special currency.
		/// </summary>
		internal readonly CharacterTypes CharacterType;
		internal readonly byte LevelNumber;
		internal readonly GameModes GameMode;
		#endregion

		#region variable data
		/// <summary>
		/// The kill and collected-pack counters start from an explicit 0, and any of them above
		/// zero adds one line to the game result.
		/// </summary>
		internal FreshKeeper<uint> GameKillsBosses = new FreshKeeper<uint>(0);
		internal FreshKeeper<uint> GameKillsNormal = new FreshKeeper<uint>(0);
		internal FreshKeeper<uint> PlayerHealth = new FreshKeeper<uint>();
		internal FreshKeeper<uint> PlayerHealthMax = new FreshKeeper<uint>();
		internal FreshKeeper<uint> EnemiesLeft = new FreshKeeper<uint>();
		internal FreshKeeper<uint> BulletsCount = new FreshKeeper<uint>();
		internal FreshKeeper<WeaponIDs> CurrentWeapon = new FreshKeeper<WeaponIDs>();
		internal FreshKeeper<GamePlayNode.CameraModes> CurrentCameraMode = new FreshKeeper<GamePlayNode.CameraModes>();
		internal FreshKeeper<GameStates> CurrentGameState = new FreshKeeper<GameStates>();
		internal FreshKeeper<GameResults> CurrentGameResult = new FreshKeeper<GameResults>();
		internal FreshKeeper<float> CurrentReloadingProgress = new FreshKeeper<float>();

		internal FreshKeeper<float> DeathCooldownCountdown = new FreshKeeper<float>(0);
		internal FreshKeeper<uint> CurrentWaveNumber = new FreshKeeper<uint>();

		internal FreshKeeper<uint> CurrencyPacksSimpleCollected = new FreshKeeper<uint>(0);
		internal FreshKeeper<uint> CurrencyPacksSpecialCollected = new FreshKeeper<uint>(0);
		//weapons

		internal Dictionary<WeaponIDs, FreshKeeper<byte>> WeaponUpgradeLevels = new Dictionary<WeaponIDs, FreshKeeper<byte>>();

		internal FreshKeeper<uint> DeathCount = new FreshKeeper<uint>();
		/// <summary>
		/// The getter returns this same dictionary instance, so changes made by callers show up
		/// here.
		/// </summary>
		internal Dictionary<int, float?> PlayersRespawnTimes = new Dictionary<int, float?>(); //actual time, on which player will respawn

		#endregion

		#region constructor
		/// <summary>
		/// Only the readonly identity is set here, so every keeper keeps the value from its field
		/// initializer.
		/// </summary>
		internal GameProgressAggregator(CharacterTypes characterType, byte levelNumber, GameModes gameMode) {
			this.CharacterType = characterType;
			this.LevelNumber = levelNumber;
			this.GameMode = gameMode;
		}
		#endregion

		#region interface implementation
		/// <summary>
		/// These getters are explicit implementations, reachable only through an
		/// iGameProgressAggregator reference. Each returns the keeper's FreshValue rather than the
		/// keeper, so writing stays with code that holds the concrete class.
		/// </summary>
		Fresh<uint> iGameProgressAggregator.GetGameKillsNormal() {
			return GameKillsNormal.FreshValue;
		}
		Fresh <uint> iGameProgressAggregator.GetGameKillsBosses() {
			return GameKillsBosses.FreshValue;
		}
		Fresh<uint> iGameProgressAggregator.GetEnemiesLeft() {
			return EnemiesLeft.FreshValue;
		}
		Fresh<uint> iGameProgressAggregator.GetPlayerHealth() {
			return PlayerHealth.FreshValue;
		}
		Fresh<uint> iGameProgressAggregator.GetPlayerHealthMax() {
			return PlayerHealthMax.FreshValue;
		}
		Fresh<uint> iGameProgressAggregator.GetBulletsCount() {
			return BulletsCount.FreshValue;
		}
		Fresh<WeaponIDs> iGameProgressAggregator.GetCurrentWeapon() {
			return CurrentWeapon.FreshValue;
		}

		Fresh<GamePlayNode.CameraModes> iGameProgressAggregator.GetCurrentCameraMode() {
			return CurrentCameraMode.FreshValue;
		}

		Fresh<GameStates> iGameProgressAggregator.GetCurrentGameState() {
			return CurrentGameState.FreshValue;
		}

		Fresh<GameResults> iGameProgressAggregator.GetCurrentGameResult() {
			return CurrentGameResult.FreshValue;
		}

		Fresh<float> iGameProgressAggregator.GetCurrentReloadingProgress() {
			return CurrentReloadingProgress.FreshValue;
		}

		Fresh<float> iGameProgressAggregator.GetDeathCooldownCountdown() {
			return DeathCooldownCountdown.FreshValue;
		}

		Fresh<uint> iGameProgressAggregator.GetCurrentWaveNumber() {
			return CurrentWaveNumber.FreshValue;
		}

		Fresh<uint> iGameProgressAggregator.GetCurrencyPacksSimpleCollected() {
			return CurrencyPacksSimpleCollected.FreshValue;
		}

		Fresh<uint> iGameProgressAggregator.GetCurrencyPacksSpecialCollected() {
			return CurrencyPacksSpecialCollected.FreshValue;
		}

		/// <summary>
		/// A weapon with no entry gets a new keeper on its first request, so the dictionary grows
		/// with lookups. Later writers going through WeaponUpgradeLevels then find the same keeper
		/// whose FreshValue was handed out.
		/// </summary>
		Fresh<byte> iGameProgressAggregator.GetWeaponUpgradeLevel(WeaponIDs weaponID) {
			if(WeaponUpgradeLevels.ContainsKey(weaponID) == false) {
				WeaponUpgradeLevels.Add(weaponID, new FreshKeeper<byte>());
			}
			return WeaponUpgradeLevels[weaponID].FreshValue;
		}

		/// <summary>
		/// This returns the live dictionary, not a copy.
		/// </summary>
		Dictionary<int, float?> iGameProgressAggregator.GetPlayersRespawnTimes() {
			return PlayersRespawnTimes;
		}
		#endregion interface implementation	

		#region methods
		/// <summary>
		/// Returns null while the state is InProgress. Otherwise it returns zero or more lines in a
		/// fixed order: normal kills, boss kills, level bonus, simple packs, special packs. For
		/// example, 12 normal kills, no boss kills, LevelCompleted and 3 simple packs give three
		/// lines with Counter 12, 1 and 3. Each Multiplier is the uint cast of its description's
		/// CurrencyValuePerOne.
		/// </summary>
		GameResultElement[] iGameProgressAggregator.GetGameResult(GameSettings gameSettings) {
			
			if(CurrentGameState.Value == GameStates.InProgress) {
				return null;
			}

			var result = new List<GameResultElement>();

			if(GameKillsNormal.Value > 0) {

				var element = Array.Find(gameSettings.ResultElementDescription, x=>x.Type == GameResultElementTypes.KillsNormal);

				result.Add(new GameResultElement {
					Counter = GameKillsNormal.Value,
					Multiplier = (uint) element.CurrencyValuePerOne,
					CurrencyType = element.Currency
				});
			}

			if(GameKillsBosses.Value > 0) {
				var element = Array.Find(gameSettings.ResultElementDescription, x => x.Type == GameResultElementTypes.KillsBosses);
				result.Add(new GameResultElement {
					Type = GameResultElementTypes.KillsBosses,
					Counter = GameKillsBosses.Value,
					Multiplier = (uint) element.CurrencyValuePerOne,
					CurrencyType = element.Currency
				});
			}

			// The bonus line is added only when a LevelFinishedBonus description exists, and is
			// skipped otherwise.
			if(CurrentGameResult.Value == GameResults.LevelCompleted) {//bonus
				var element = Array.Find(gameSettings.ResultElementDescription, x => x.Type == GameResultElementTypes.LevelFinishedBonus);
				if(element != null) {

					result.Add(new GameResultElement {
						Type = GameResultElementTypes.LevelFinishedBonus,
						Counter = 1,
						Multiplier = (uint) element.CurrencyValuePerOne,
						CurrencyType = element.Currency
					});
				}
			}

			if(CurrencyPacksSimpleCollected.Value>0) {

				var element = Array.Find(gameSettings.ResultElementDescription, x=>x.Type == GameResultElementTypes.CurrencyCollected);

				result.Add(new GameResultElement {
					Type = GameResultElementTypes.CurrencyCollected,
					Counter = CurrencyPacksSimpleCollected.Value,
					Multiplier = (uint) element.CurrencyValuePerOne,
					CurrencyType = element.Currency
				});
			}

			if(CurrencyPacksSpecialCollected.Value>0) {

				// Special packs are worth one unit each, so 5 packs give Counter 5 and Multiplier
				// 1. Their currency comes from the matching character's settings. If there is
				// none, it falls back to the GemsCollected description's currency and logs an
				// error.
				uint specialCurrencyPerpack = 1;
				var characterSettings = Array.Find(gameSettings.CharactersSettings, x => x.Type == CharacterType);
				CurrencyTypes specialCurrencyType;
				if(characterSettings == null) {
					var element = Array.Find(gameSettings.ResultElementDescription, x => x.Type == GameResultElementTypes.GemsCollected);
					specialCurrencyType = element.Currency;

					Debug.LogError("character of type " + CharacterType + " not found in settings to retrieve it's special currency");
				} else {
					specialCurrencyType = characterSettings.SpecialCurrencyType;
				}

				result.Add(new GameResultElement {
					Type = GameResultElementTypes.GemsCollected,
					Counter = CurrencyPacksSpecialCollected.Value,
					Multiplier = specialCurrencyPerpack,
					CurrencyType = specialCurrencyType
				});
			}

			return result.ToArray();//array is more efficient
		}

		#endregion
	}

	/// <summary>
	/// Bundles Fresh views of the player's name, owned currency, bought perks, current character
	/// with its stats, and unlocked level count. No field is set by this class itself.
	/// </summary>
	internal class PlayerStateFreshDataPack {
		internal Fresh<string> Name;
		internal Dictionary<CurrencyTypes, Fresh<uint>> CurrencyOwned;
		internal Dictionary<PerkIDs, Fresh<byte>> PerksBought;
		internal Fresh<CharacterTypes> CurrentCharacter;
		internal Dictionary<CharacterStatTypes, Fresh<float>> CurrentCharacterStats;
		internal Fresh<byte> UnlockedLevelsCount;
	}
}
