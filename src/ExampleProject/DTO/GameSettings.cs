using System;
using ExampleProject.Enums;
using UnityEngine;

namespace ExampleProject.DTO
{
    /// <summary>
    /// Everything the game is tuned with. Read from GameSettings.json in the data folder when
    /// one is there, otherwise the defaults shipped with the game are used.
    /// </summary>
    [Serializable]
    public class GameSettings
    {
        public string EmptySceneName;
        /// <summary>
        /// Level number N is entry N - 1; the last entry is the final level.
        /// </summary>
        public LevelConfiguration[] GameLevels;
        public byte SurvivalLevelAvailableAfterLevel;
        public WavesGeneratorSettings SurvivalWaveGeneratorSettings;
        public bool UseWavesGeneratorForNormalGame;
        /// <summary>
        /// One entry per CharacterTypes, in the enum's order.
        /// </summary>
        public CharacterSettings[] CharactersSettings;
        public PerkInfo[] Perks;
        public CurrencyTypes[] CurrenciesUsed;
        public CurrencyPrice[] DefaultPlayerCurrencies;
        public CurrencyICO[] CurrencyIcons;
        public PlayerStatsInfo[] PlayerStatsShownInUI;
        public ResultElementDescription[] ResultElementDescription;
        public WeaponInfo[] Weapons;
        public WeaponIDs WeaponEquippedByDefault;
        public BombInBonus[] BombInBonusSettings;
        public int HealthBonusValue;
        public float PlayerReviveIncrementalCooldown;
        public float GlobalTimeDelay;
        public int MaxEnemiesCount;
        public bool CanChangeCamera;
        public float MinDistanceBetweenBonuses;
        public Material VFX_Weapon_Material;
        public float MinDistanceFromBonusToPlayer;
        public float TimeWaitBeforeFirstWave;
        public float TimeIntervalBetweenWaves;
        public float SpawnFrequencyPerSecondForEnemyPackOfSameType;
        public float MinTimeIntervalEnemyIdleOrRunEventSent;
        public float MaxTimeIntervalEnemyIdleOrRunEventSent;
        public float MinTimeIntervalPlayerIdleOrRunEventSent;
        public float MaxTimeIntervalPlayerIdleOrRunEventSent;
        public float ChangeOwnerTimeoutMin;
        public float ChangeOwnerTimeoutMax;
        public float FindOwnerTimeout;
        public float nextPointDistanceSquaredRemains;
        public HitParticlesPrefab[] EnemyHitParticlesPerHitType;
        public Transform EnemyHitParticlesPoison;
        public Transform EnemyHitParticlesFire;
        public HitParticleTypes ObstacleHitType;
        public HitParticleTypes FallbackHitType;
        public NotificationsSettings Notifications;
    }
}
