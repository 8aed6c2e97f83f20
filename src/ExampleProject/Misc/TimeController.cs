/*
 * Keeps a shared session clock by storing the UTC instant that counts as session zero and deriving
 * SessionTime from it. StartSynchronization sends a request, and answers carrying its ID yield
 * zero-time estimates that are averaged. A Restart packet sets the clock back to zero. Update must
 * be called regularly because SessionTime otherwise changes only when estimates arrive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ExampleProject.DTO;
using ExampleProject.DTO.Packets;
using ExampleProject.Enums;

namespace ExampleProject.Misc
{
	internal class TimeController
	{
		private DateTime zeroTimeUTC;
		private int mySynchronizationID;
		private DateTime syncRequestTime;
		private DateTime[] zeroTimesFromOthers = new DateTime[0];

		internal float SessionTime { get; private set; }
		internal Boolean Synchronized { get; private set; }
		internal Boolean IsFreezed { get; private set; }



		/// <summary>
		/// Dictionary.Add throws if either opcode already has a handler, so only one instance can
		/// register with a given gateHandler.
		/// </summary>
		internal TimeController(Dictionary<OpCodes, Action<Byte[]>> gateHandler, Action<TimeSynchronize> onAnswerReady)
		{
			gateHandler.Add(OpCodes.TimeSynchronize, data => 
			{
				Synchronize(new TimeSynchronize().FillFromStream(data) as TimeSynchronize, onAnswerReady);
			});
			gateHandler.Add(OpCodes.Restart, data => 
			{
				Reset(new Restart().FillFromStream(data) as Restart);
			});

			zeroTimeUTC = DateTime.UtcNow;
			IsFreezed = false;
		}

		internal TimeSynchronize StartSynchronization()
		{
			zeroTimesFromOthers = new DateTime[0];
			mySynchronizationID = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);
			syncRequestTime = DateTime.UtcNow;
			return new TimeSynchronize { SynchroznierID = mySynchronizationID, CurrentTime = SessionTime };
		}
		internal void SetPauseState(Boolean pauseState)
		{
			IsFreezed = pauseState;
		}

		private void Synchronize(TimeSynchronize synchronizePacket, Action<TimeSynchronize> onAnswerReady)
		{
			if (synchronizePacket.IsAnswer)
			{
				if (mySynchronizationID == synchronizePacket.SynchroznierID)
				{
					Array.Resize(ref zeroTimesFromOthers, zeroTimesFromOthers.Length + 1);
					// Assumes the peer read its time halfway through the round trip: a request at
					// T answered after 0.2 s with 10 s gives zero time T + 0.1 s − 10 s.
					zeroTimesFromOthers[zeroTimesFromOthers.Length - 1] = syncRequestTime.AddSeconds(((DateTime.UtcNow - syncRequestTime).TotalSeconds) * 0.5).AddSeconds(-synchronizePacket.CurrentTime);
					UpdateZeroTime();
				}
			}
			else
			{
				// Answers only once it holds an estimate from a sync answer or a restart, so a
				// client that has not synchronized does not hand out its own time.
				if (zeroTimesFromOthers.Length > 0)
				{
					onAnswerReady(new TimeSynchronize { CurrentTime = SessionTime, IsAnswer = true, SynchroznierID = synchronizePacket.SynchroznierID });
				}
			}
		}
		
		private void UpdateZeroTime()
		{
			DateTime dtNow = DateTime.UtcNow;
			double n = 0.0;
			for (int i = 0; i < zeroTimesFromOthers.Length; i++)
			{
				n += (zeroTimesFromOthers[i] - dtNow).TotalSeconds / zeroTimesFromOthers.Length;
			}
			zeroTimeUTC = dtNow.AddSeconds(n);
			Synchronized = zeroTimesFromOthers.Length > 0;
			SessionTime = (float)(DateTime.UtcNow - zeroTimeUTC).TotalSeconds;
		}
		
		internal void Update()
		{
			if (IsFreezed)
			{
				// While frozen, zero time slides forward with real time, so SessionTime stays
				// fixed and resumes from the same value.
				zeroTimeUTC = DateTime.UtcNow.AddSeconds(-SessionTime);
			}else
			{
				SessionTime = (float)(DateTime.UtcNow - zeroTimeUTC).TotalSeconds;
			}
		}

		private void Reset(Restart restartData)
		{
			syncRequestTime = DateTime.UtcNow;
			// A single estimate equal to now makes UpdateZeroTime set session time to zero and
			// mark the clock synchronized.
			zeroTimesFromOthers = new DateTime[] { syncRequestTime };

			UpdateZeroTime();
			Update();
		}

	}

}
