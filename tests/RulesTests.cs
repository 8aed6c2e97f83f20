/*
 * Checks the reward rows that GameProgressAggregator.GetGameResult builds at the end of a level,
 * and the waves that WavesGenerator yields, all against the settings from Game.Settings(). Ended
 * builds an aggregator that is already finished, with chosen counters. Rows flattens each result
 * element into a tuple, so a whole result can be compared by value. Enemies creates engine objects
 * that carry an EnemyController with a type and complexity points. Waves drains a generator into
 * the string form of each wave, so two runs can be compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExampleProject.Data;
using ExampleProject.DTO;
using ExampleProject.EntityControllers;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using ExampleProject.Interfaces;
using ExampleProject.Misc;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rewards at the end of a level and the waves a seed gives, with the shipped settings.</summary>
    public class RulesTests
    {
        /// <summary>
        /// Builds a Normal-mode aggregator for level 1 and sets the counters and the result before
        /// the state, which is set to Finished last. GetGameResult gives null while the state is
        /// InProgress, as the second test shows.
        /// </summary>
        private static GameProgressAggregator Ended(CharacterTypes character, GameResults result, uint normal, uint bosses, uint simple, uint special)
        {
            var aggregator = new GameProgressAggregator(character, 1, GameModes.Normal);
            aggregator.GameKillsNormal.Value = normal;
            aggregator.GameKillsBosses.Value = bosses;
            aggregator.CurrencyPacksSimpleCollected.Value = simple;
            aggregator.CurrencyPacksSpecialCollected.Value = special;
            aggregator.CurrentGameResult.Value = result;
            aggregator.CurrentGameState.Value = GameStates.Finished;
            return aggregator;
        }

        private static object[] Rows(GameResultElement[] result)
        {
            // Each row is boxed as a value tuple, so Assert.Equal compares the arrays element by
            // element with tuple equality; a wrong field or a wrong row order fails the test.
            return result.Select(r => (object)(r.Type, r.Counter, r.Multiplier, r.CurrencyType, r.Total)).ToArray();
        }

        [Fact]
        public void ACompletedLevelPaysEachCounterAtItsRateAndTheFinishBonus()
        {
            var settings = Game.Settings();
            iGameProgressAggregator aggregator = Ended(CharacterTypes.Scout, GameResults.LevelCompleted, 3, 2, 4, 7);

            // The rows come in the order normal kills, boss kills, finish bonus, simple packs,
            // then gems; each total is the counter times the rate, for example 3×5=15, 2×25=50 and
            // 4×10=40, and the finish bonus counts once.
            Assert.Equal(new object[]
            {
                (GameResultElementTypes.KillsNormal, 3u, 5u, CurrencyTypes.CoinsSilver, 15u),
                (GameResultElementTypes.KillsBosses, 2u, 25u, CurrencyTypes.CoinsSilver, 50u),
                (GameResultElementTypes.LevelFinishedBonus, 1u, 50u, CurrencyTypes.CoinsSilver, 50u),
                (GameResultElementTypes.CurrencyCollected, 4u, 10u, CurrencyTypes.CoinsSilver, 40u),
                // Special packs pay one each in the character's own currency (the Scout's is blue).
                (GameResultElementTypes.GemsCollected, 7u, 1u, CurrencyTypes.CoinsBlue, 7u)
            }, Rows(aggregator.GetGameResult(settings)));
        }

        [Fact]
        public void NoResultWhileInProgressAndNoRowsForWhatWasNotEarned()
        {
            var settings = Game.Settings();
            // A lost game with only two simple packs gives no kill rows and no finish bonus, just
            // one row worth 2×10=20.
            var aggregator = Ended(CharacterTypes.Warrior, GameResults.GameOver, 0, 0, 2, 0);
            iGameProgressAggregator results = aggregator;

            Assert.Equal(new object[] { (GameResultElementTypes.CurrencyCollected, 2u, 10u, CurrencyTypes.CoinsSilver, 20u) },
                Rows(results.GetGameResult(settings)));

            aggregator.CurrencyPacksSimpleCollected.Value = 0;
            // With every counter at zero, a finished game gives an empty array, not null.
            Assert.Empty(results.GetGameResult(settings));

            aggregator.CurrentGameState.Value = GameStates.InProgress;
            aggregator.CurrentGameResult.Value = GameResults.LevelCompleted;
            // The state is checked first: InProgress gives null even though the result says
            // LevelCompleted.
            Assert.Null(results.GetGameResult(settings));
        }

        private static EnemyController[] Enemies(params (EnemyTypes type, float points)[] enemies)
        {
            return enemies.Select(e =>
            {
                // Each enemy is a new object named after its type, and nothing destroys it, so it
                // stays in the shared scene after the test.
                var enemy = new GameObject(e.type.ToString()).AddComponent<EnemyController>();
                enemy.EnemyType = e.type;
                enemy.ComplexityPoints = e.points;
                return enemy;
            }).ToArray();
        }

        /// <summary>The three enemies of the shipped survival waves.</summary>
        private static EnemyController[] ThreeEnemies()
        {
            // Complexity points 1, 2 and 5 for the three enemy types.
            return Enemies((EnemyTypes.Enemy1_1, 1f), (EnemyTypes.Enemy1_2, 2f), (EnemyTypes.Enemy1_3, 5f));
        }

        private static List<string> Waves(WavesGenerator generator, int count)
        {
            // The loop stops at the requested count or when MoveNext returns false, so a limited
            // generator can return fewer waves.
            var waves = new List<string>();
            while (waves.Count < count && generator.MoveNext()) waves.Add(generator.Current.ToString());
            return waves;
        }

        [Fact]
        public void ASeedRepeatsItsWavesAndALimitEndsThem()
        {
            var settings = Game.Settings();
            var survival = settings.SurvivalWaveGeneratorSettings;
            var enemies = ThreeEnemies();

            // Seed 1234 with a null limit; a second generator with the same arguments must give
            // the same eight waves, and no two of them print alike.
            var first = Waves(new WavesGenerator(settings, 3, 1234, null, survival, enemies), 8);
            Assert.Equal(first, Waves(new WavesGenerator(settings, 3, 1234, null, survival, enemies), 8));
            Assert.Equal(8, first.Distinct().Count());

            // A limit of 3 yields exactly the first three waves of the unlimited run, so the limit
            // cuts the sequence short without changing it; after the end, Current is null.
            var limited = new WavesGenerator(settings, 3, 1234, 3, survival, enemies);
            Assert.Equal(first.Take(3), Waves(limited, 8));
            Assert.False(limited.MoveNext());
            Assert.Null(limited.Current);
        }

        [Fact]
        public void EnemiesJoinFromTheirFirstWaveAndAForcedEnemyComesInItsWave()
        {
            var settings = Game.Settings();
            // Seed 99 with a limit of 4, so the while loop ends on its own.
            var generator = new WavesGenerator(settings, 3, 99, 4, settings.SurvivalWaveGeneratorSettings, ThreeEnemies());
            var types = new List<EnemyTypes[]>();
            WaveConfiguration third = null;
            while (generator.MoveNext())
            {
                // Keeps the distinct enemy types of each wave, taken across all of its areas.
                types.Add(generator.Current.Areas.SelectMany(a => a.EnemyPacks).Select(p => p.EnemyType).Distinct().ToArray());
                // The count is 3 right after the third wave is added, so this keeps wave 3.
                if (types.Count == 3) third = generator.Current;
            }

            Assert.Equal(new[] { EnemyTypes.Enemy1_1 }, types[0]);
            Assert.DoesNotContain(EnemyTypes.Enemy1_3, types[1]);
            // Enemy1_3 is forced into wave 3, alone at the end of its first area.
            var forced = third.Areas.SelectMany(a => a.EnemyPacks).Where(p => p.EnemyType == EnemyTypes.Enemy1_3).ToArray();
            Assert.Single(forced);
            // Assert.Same checks that it is the very pack object placed last in area 0.
            Assert.Same(third.Areas[0].EnemyPacks.Last(), forced[0]);
            Assert.Equal(1, forced[0].EnemyCount);
        }

        [Fact]
        public void EachWaveIsWorthTheFirstTimesTheMultiplierToItsIndex()
        {
            var settings = Game.Settings();
            // A single enemy kind, open from wave 1, with no forced enemies.
            var oneKind = new WavesGeneratorSettings
            {
                FirstWaveComplexity = 10, EveryNextWaveComplexityMultiplier = 1.5f,
                AvailableEnemies = new[] { new AvailableEnemySettings { EnemyType = EnemyTypes.Enemy1_2, FirstWaveAvailableForSpawn = 1 } },
                ForcedEnemies = new ForcedEnemySettings[0]
            };
            var generator = new WavesGenerator(settings, 1, 5, null, oneKind, Enemies((EnemyTypes.Enemy1_2, 1f)));

            // One area, one kind worth 1: the count is the wave's worth (10, 15, 22, 33), plus the
            // one enemy that each pack always has.
            var counts = new List<int>();
            for (int i = 0; i < 4 && generator.MoveNext(); i++)
                counts.Add(generator.Current.Areas.Single().EnemyPacks.Single().EnemyCount);
            // The worth is 10×1.5^i with the fraction dropped: 10, 15, 22.5→22, 33.75→33. Adding
            // one enemy to each gives 11, 16, 23, 34.
            Assert.Equal(new[] { 11, 16, 23, 34 }, counts);
        }
    }
}
