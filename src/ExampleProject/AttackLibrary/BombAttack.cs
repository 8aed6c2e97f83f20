/*
 * Counts time while an enemy holds a target and, once the count exceeds AttackTimeout, asks
 * listeners to spawn a bomb at the enemy's position and to report that enemy's death. Both go
 * through delegates assigned elsewhere, because Tune ignores its arguments. Every other call
 * returns null.
 */
using ExampleProject.DTO;
using ExampleProject.DTO.Packets;
using ExampleProject.EntityControllers;
using ExampleProject.Enums;
using ExampleProject.Misc;
using System;
using UnityEngine;

namespace ExampleProject.AttackLibrary
{
    public class BombAttack : EnemyAttackController
    {
        public BombSettings settingsBomb;
        internal Action<BombSpawn> onBomb;
        internal Action<EnemyDeath> OnEnemyDeadSynchonized;
        public float AttackTimeout;

        /// <summary>
        /// Seconds built up since the target was captured. It is reset to zero on each new capture,
        /// so after LostFocus the countdown starts again.
        /// </summary>
        float capturedTime;
        internal override DamageProfile Attack(Vector3 goal, float sessionTime, float deltaTime)
        {
            if (!GoalCaptured)
            {
                GoalCapture(true);
                capturedTime = 0;
            }

            capturedTime += deltaTime;

              // The test is strictly greater: with AttackTimeout 2 and deltaTime 0.5 the running
              // totals go 0.5, 1, 1.5, 2, 2.5, so the fifth call fires.
              if (capturedTime > AttackTimeout)
                {
                    LostFocus();
                    // onBomb and OnEnemyDeadSynchonized must be assigned before the first timeout
                    // passes. The integer Range(0, 256) gives 0 to 255, which fits the byte seed.
                    onBomb(new BombSpawn 
                    { 
                        BombSettings = settingsBomb,
                        SpawnPointX = base.transform.position.x,
                        SpawnPointZ = base.transform.position.z,
                        Seed = (byte) UnityEngine.Random.Range(0, 256),
                        Source = ProjectilesController.ProjectileSource.Enemy

                    });
                    // The death packet uses the enemy's own x and z for both the hit position and
                    // the hit-normal position.
                    OnEnemyDeadSynchonized(new ExampleProject.DTO.Packets.EnemyDeath()
                    {
                        number = base.transform.GetComponent<EnemyController>().number,
                        hitPositionX = base.transform.position.x,
                        hitPositionZ = base.transform.position.z,
                        hitNormalPositionX = base.transform.position.x,
                        hitNormalPositionZ = base.transform.position.z,
                    });
                        
                    // An empty profile, unlike null, tells the caller that the attack went off on
                    // this call.
                    return new DamageProfile();
                }
                return null;
            
        }

        internal override void LostFocus()
        {
            GoalCapture(false);
        }

        internal override void Tune(GameSettings setting, Action<float, Ray[], DamageProfile, NetworkPrefabsList> onFire = null, DamageProfile profile = null)
        {
            return;
        }
    }
}
