/*
 * Turns a sequence of wave configurations into timed enemy-spawn callbacks. A wave timer, offset
 * from session time, starts each wave at its index times TimeIntervalBetweenWaves and queues one
 * entry per enemy pack. Each entry then emits enemies at its pack's rate until the count is
 * reached. SetTime drives everything and can freeze the wave timer.
 */
using System;
using System.Collections.Generic;
using ExampleProject.DTO;
using ExampleProject.Enums;

namespace ExampleProject.Misc
{
	internal class WavesController
	{
		private GameSettings gameSettings;
		private float wavesTimerOffset;
		private float sessionTime;
		private UInt32 currentWaveIndex;
		private IEnumerator<WaveConfiguration> wavesConfiguration;
		private SpawnQueue[] wavesStarted;
		private Action<byte, EnemyTypes, UInt32> onTimeToSpawnEnemy;
		private Action<uint> onNewWaveNumber;

		internal WavesController(GameSettings gameSettings, IEnumerator<WaveConfiguration> wavesConfiguration, Action<byte, EnemyTypes, UInt32> onTimeToSpawnEnemy, Action<uint> onNewWaveNumber)
		{
			this.wavesConfiguration = wavesConfiguration;
            // Positions the enumerator on the first wave, because ProcessTime reads Current before
            // advancing.
            this.wavesConfiguration.MoveNext(); 
			currentWaveIndex = 0;
			this.gameSettings = gameSettings;
			wavesStarted = new SpawnQueue[0];

			this.onTimeToSpawnEnemy = onTimeToSpawnEnemy;
			this.onNewWaveNumber = onNewWaveNumber;

			// With a 5 s wait, the wave timer reads −5 at session time 0, so the first wave,
			// starting at 0, begins at session time 5. With no wait it starts in this call.
			wavesTimerOffset = -gameSettings.TimeWaitBeforeFirstWave;
			ProcessTime(-gameSettings.TimeWaitBeforeFirstWave);
		}

		internal void SetTime(float sessionTime, Boolean freezeEnemySpawn)
		{
			if (freezeEnemySpawn)
			{ // waves timer is stopped
				// Frozen time is absorbed into the offset: moving from 10 s to 12 s with offset −5
				// makes it −7, leaving the wave timer at 5.
				wavesTimerOffset -= sessionTime - this.sessionTime;
				this.sessionTime = sessionTime;
			}
			else
			{ // waves timer is ticking at the same pace as the level time
				this.sessionTime = sessionTime;
				ProcessTime(sessionTime + wavesTimerOffset);
			}
		}

		internal Boolean JobFinished
		{
			get { return wavesConfiguration == null && wavesStarted.Length == 0; }
		}

		private void ProcessTime(float wavesStartTimer)
		{
			while (wavesConfiguration != null && wavesStartTimer >= gameSettings.TimeIntervalBetweenWaves * currentWaveIndex)
			{ // wavesStarted timer is left behind, had to spawn next waves
				for (int i = 0; i < wavesConfiguration.Current.Areas.Length; i++)
				{
					AreaSpawnConfiguration a = wavesConfiguration.Current.Areas[i];
					int h = wavesStarted.Length;
					Array.Resize(ref wavesStarted, wavesStarted.Length + a.EnemyPacks.Length);
					for (int j = 0; j < a.EnemyPacks.Length; j++)
					{
						var pack = a.EnemyPacks[j];
						wavesStarted[h + j] = new SpawnQueue { AreaIndex = a.AreaIndex, EnemeyPackDataNumber = (byte)j, WaveIndex = (byte)(currentWaveIndex & 255), EnemeyPackData = pack, SpawnStartTime = gameSettings.TimeIntervalBetweenWaves * currentWaveIndex };
					}
				}
				onNewWaveNumber(currentWaveIndex + 1);
				if (wavesConfiguration.MoveNext())
				{
					currentWaveIndex++;
				}else
				{
					wavesConfiguration = null;
				}
			}

			for (int i = 0; i < wavesStarted.Length; i++)
			{
				var q = wavesStarted[i];
				// Spawns while the spawned count is at most elapsed seconds times frequency, so
				// one enemy appears right at the pack's start. At 2 per second and 1.3 s elapsed,
				// 3 have spawned.
				while (q.EnemiesSpawned < q.EnemeyPackData.EnemyCount && q.EnemiesSpawned <= (wavesStartTimer - q.SpawnStartTime) * q.EnemeyPackData.SpawnFrequencyPerSecond)
				{
					UInt32 enemeyUniqueID = 0;
					// Packs the low 8 bits of the wave index, the area, the pack number and the
					// spawn counter into one ID, shifted by 24, 17, 10 and 0 bits.
					enemeyUniqueID += (UInt32)q.WaveIndex << 24;
					enemeyUniqueID += (UInt32)q.AreaIndex << 17;
					enemeyUniqueID += (UInt32)q.EnemeyPackDataNumber << 10; // Up to 128 packs per area
					enemeyUniqueID += (UInt32)q.EnemiesSpawned; // < 1024
					onTimeToSpawnEnemy(q.AreaIndex, q.EnemeyPackData.EnemyType, enemeyUniqueID);
					q.EnemiesSpawned++;
				}
				if(q.EnemiesSpawned >= q.EnemeyPackData.EnemyCount)
				{
					// A finished entry is replaced by the last one and the array is shrunk. The
					// i-- revisits the swapped-in entry, so entry order is not kept.
					wavesStarted[i] = wavesStarted[wavesStarted.Length - 1];
					Array.Resize(ref wavesStarted, wavesStarted.Length - 1);
					i--;
				}
			}
		}
		private class SpawnQueue
		{
			internal byte AreaIndex;
			internal byte EnemeyPackDataNumber;
			internal byte WaveIndex;
			internal float SpawnStartTime;
			internal EnemyPack EnemeyPackData;
			internal int EnemiesSpawned;
		}
	}
}
