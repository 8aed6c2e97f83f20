/*
 * Generates a seeded sequence of random wave configurations, limited or endless, consumed as an
 * enumerator. Each MoveNext computes a complexity budget that grows geometrically per wave and
 * picks how many spawn areas to use. It splits the budget among those areas and fills each with
 * packs of the enemy types unlocked by that wave. Forced enemies for the wave are then added to
 * the first area. Complexity points come from the enemy controllers passed in, so every enemy type
 * the settings can yield must appear among them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExampleProject.DTO;
using ExampleProject.Enums;
using ExampleProject.EntityControllers;

namespace ExampleProject.Misc
{
	public class WavesGenerator : IEnumerator<WaveConfiguration>
	{
		private readonly GameSettings gameSettings;
		private readonly int spawnAreasCount;
		private readonly System.Random rnd;
		private readonly int? wavesLimit;
		private readonly float startComplexity;
		private readonly float complexityMultiplier;
		private readonly AvailableEnemySettings[] availableEnemies;
		private readonly ForcedEnemySettings[] forcedEnemies;
		private readonly Dictionary<EnemyTypes, float> complexities;
		private int currentWaveIndex;
		private WaveConfiguration currentWave;

		public WavesGenerator(GameSettings gameSettings, int spawnAreasCount, int randomSeed, int? wavesLimit, WavesGeneratorSettings waveGeneratorSettings, EnemyController[] availableEnemies)
		{
			this.gameSettings = gameSettings;
			this.spawnAreasCount = spawnAreasCount;
			this.rnd = new System.Random(randomSeed);
			this.wavesLimit = wavesLimit;
			startComplexity = waveGeneratorSettings.FirstWaveComplexity;
			complexityMultiplier = waveGeneratorSettings.EveryNextWaveComplexityMultiplier;
			this.availableEnemies = waveGeneratorSettings.AvailableEnemies;
			this.forcedEnemies = waveGeneratorSettings.ForcedEnemies;
			this.complexities = new Dictionary<EnemyTypes, float>();
			// Uses the EnemyController array parameter, not the settings list stored in the field
			// above. Dictionary.Add throws on a duplicate enemy type.
			for (int i = 0; i < availableEnemies.Length; i++)
			{
				complexities.Add(availableEnemies[i].EnemyType, availableEnemies[i].ComplexityPoints);
			}
			// Set to −1 so the first MoveNext produces wave index 0. Current stays null until
			// then.
			currentWaveIndex = -1;
		}
		object IEnumerator.Current
		{
			get { return currentWave; }
		}
		public WaveConfiguration Current
		{
			get { return currentWave; }
		}

		/// <summary>
		/// Does not recreate rnd, so waves generated after a reset continue the random sequence
		/// instead of repeating it.
		/// </summary>
		public void Reset()
		{
			currentWave = null;
			currentWaveIndex = -1;
		}
		public void Dispose()
		{
			currentWave = null;
		}

		public bool MoveNext()
		{
			currentWaveIndex += 1;
			if (wavesLimit != null && wavesLimit <= currentWaveIndex)
			{
				currentWave = null;
				return false;
			}
			else
			{
				// The budget is the first wave's complexity times the multiplier raised to the
				// wave index, truncated: 10 with multiplier 1.5 gives 10, 15 and 22.
				int waveComplexity = (int)(startComplexity * Mathf.Pow(complexityMultiplier, currentWaveIndex));
				// FirstWaveAvailableForSpawn and WaveToSpawnIn are 1-based wave numbers, hence the
				// −1 when comparing with the 0-based index.
				var enemyTypes = new List<AvailableEnemySettings>(availableEnemies).FindAll(x => x.FirstWaveAvailableForSpawn-1 <= currentWaveIndex).ConvertAll(x => x.EnemyType).ToArray();
                currentWave = new WaveConfiguration { Areas = GenerateWaveAreas(waveComplexity, rnd.Next(spawnAreasCount)+1, enemyTypes) };
                new List<ForcedEnemySettings>(forcedEnemies).FindAll(x => x.WaveToSpawnIn - 1 == currentWaveIndex).ForEach(x => 
                {
                    var newList = new List<EnemyPack>(currentWave.Areas[0].EnemyPacks);
                    newList.Add(new EnemyPack { EnemyCount = x.SpawnCount, EnemyType = x.EnemyType, SpawnFrequencyPerSecond = gameSettings.SpawnFrequencyPerSecondForEnemyPackOfSameType });
                    currentWave.Areas[0].EnemyPacks = newList.ToArray();
                });
                Debug.Log("<color=yellow>waves generator:</color> wave N" + (currentWaveIndex + 1).ToString() + " generated [" + currentWave.GetWaveComplexity(complexities) + " points]: " + currentWave.ToString());
                return true;
			}
		}
		
		private AreaSpawnConfiguration[] GenerateWaveAreas(int waveDifficulty, int usedAreasCount, EnemyTypes[] availableEnemyTypes)
		{
			AreaSpawnConfiguration[] configuration = new AreaSpawnConfiguration[usedAreasCount];
			List<byte> freeIndexes = new List<byte>();
			for (byte i = 0; i < spawnAreasCount; i++)
			{
				freeIndexes.Add(i);
			}
			// Area i gets 2^i/(2^n−1) of the budget, so each area gets twice the one before and
			// the shares add up to the whole before truncation: 70 over 3 areas gives 10, 20 and
			// 40.
			int divider = (1 << usedAreasCount) - 1;
			for (int i = 0; i < usedAreasCount; i++)
			{
				byte areaIndex = freeIndexes[rnd.Next(freeIndexes.Count)];
				freeIndexes.Remove(areaIndex);
				configuration[i] = new AreaSpawnConfiguration { AreaIndex = areaIndex, EnemyPacks = GenerateEnemyPacks((waveDifficulty << i) / divider, rnd.Next(Mathf.Min(availableEnemyTypes.Length, 3))+1, availableEnemyTypes) };
			}
			return configuration;
		}

		private EnemyPack[] GenerateEnemyPacks(int packDifficulty, int enemyTypesInPack, EnemyTypes[] availableEnemyTypes)
		{
			float r = packDifficulty;
			int t = enemyTypesInPack;
			List<EnemyPack> list = new List<EnemyPack>();
            List<EnemyTypes> enemyList = new List<EnemyTypes>(availableEnemyTypes);
            while (t > 0 && r > 0 && enemyList.Count > 0)
			{
                EnemyTypes e = enemyList[rnd.Next(enemyList.Count)];
                enemyList.Remove(e);
				// Splits the remaining budget evenly over the remaining type slots: budget 20, 2
				// slots and complexity 3 give 1 + 3 = 4 enemies. Each pack has at least one enemy,
				// so a pack can exceed its budget. The loop stops when slots, budget or unpicked
				// types run out.
				var enemyPack = new EnemyPack { EnemyType = e, EnemyCount = 1 + (int)(r / (t * complexities[e])), SpawnFrequencyPerSecond = gameSettings.SpawnFrequencyPerSecondForEnemyPackOfSameType };
				list.Add(enemyPack);
				t--;
				r -= enemyPack.GetPackComplexity(complexities);
			}
			return list.ToArray();
		}
	}
}
