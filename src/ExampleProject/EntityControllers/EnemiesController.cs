/*
 * Runs every locally known enemy and keeps it in step with other peers. Each enemy lives in the
 * enemies array with its movement, weapon, task and network owner, and Update steers only enemies
 * whose owner is in the player map, toward that owner's position. Handlers registered in the
 * constructor's gateHandler apply hits, owners, deaths, death lists and state lists from other
 * peers, while local changes go out through the callbacks passed in. Update stores the player maps
 * that FindGoals and SetOwner read later. Killed enemies move from enemies to DeathList, sink and
 * are destroyed, and their numbers stay in DeathListSynchronized so a later spawn with the same
 * number dies at once.
 */
#region using directives

using System;
using System.Collections.Generic;

using UnityEngine;

using EasyStartPack.Extensions;

using ExampleProject.AttackLibrary;
using ExampleProject.DTO;
using ExampleProject.DTO.Packets;
using ExampleProject.Enums;
using ExampleProject.Misc;

#endregion

namespace ExampleProject.EntityControllers
{
    public class EnemiesController
    {
        /// <summary>
        /// Per-enemy record. number is the identity matched against every packet; NetworkOwnerId
        /// holds the owning player's ID, and 0 makes Update skip the enemy.
        /// </summary>
        private class EnemyData
        {
            internal uint number;
            internal EnemyController EnemyController;
            internal EnemyMoveController Enemy;
            internal EnemyAttackController Weapon;
            internal float? AttackCooldown;
            internal Vector3 TargetNoiseOffset;
            /// <summary>
            /// Current task; when it is null, Update calls OrganiseTask before running it.
            /// </summary>
            internal EnemyPredictedTask Task;
            /// <summary>
            /// Session time from which the next run event may be sent; it starts at 0, so the first
            /// Moving frame sends one.
            /// </summary>
            internal float nextRunOrIdleEventSendTime;
            internal Int32 NetworkOwnerId;
            /// <summary>
            /// FindGoals leaves the owner alone while this is later than the session time; SetOwner
            /// sets it to a random timeout ahead.
            /// </summary>
            internal float TimeMayChangedOwner;
        }

        /// <summary>
        /// Timed task: Update subtracts deltaTime from TimePeriod each frame and drops the task
        /// once it reaches zero or below.
        /// </summary>
        private class EnemyPredictedTask
        {
            internal EnemyTasks TypeTask;
            internal float TimePeriod;
            internal bool InAction;
        }

        /// <summary>
        /// Live enemies. Spawns append at the end and SetDead moves the last entry into the removed
        /// slot, so indices and order change on every death.
        /// </summary>
        private EnemyData[] enemies = new EnemyData[0];

        private GameSettings gameSettings;

        private Action<Vector3, DamageProfile, float> onPlayerHitted;
        private Action<uint> onEnemyCountChanged;

        private Action<ProjectileStart> onFire;
        private Action<BombSpawn> onBoom;

        /// <summary>
        /// Called with the boss flag, the death position and whether this peer owned the enemy.
        /// </summary>
        private Action<bool, Vector3, bool> onEnemyKilled;
        private Action<EnemyHit> onEnemyHit;
        private Action<EnemyOwner> SetEnemyOwner;
        private Action<Dictionary<uint, EnemyState>> SendPositionList;
        private Action<EnemyDeath> OnEnemyDeadSynchonized;

        private int NetworkPlayerID;
        private TimeController timeController;
        private Action<uint[]> onSendDeathList;
        private Func<NetworkPrefabsList, Vector3, Quaternion, int, GameObject> NetworkInstantiate;

        /// <summary>
        /// Bodies of killed enemies still sinking, oldest first; Update lowers them and destroys
        /// each one once it is below y = -1.
        /// </summary>
        Transform[] DeathList = new Transform[0];

        /// <summary>
        /// Numbers reported dead by other peers; checked at spawn and sent whole to a peer that
        /// requests the death list.
        /// </summary>
        uint[] DeathListSynchronized;

        /// <summary>
        /// True until one state list answer has been applied; while it is true this peer ignores
        /// state list requests instead of answering them.
        /// </summary>
        bool needEnemyPositionSynchonaze;

        /// <summary>
        /// Replaced on every Update; FindGoals and SetOwner read the latest map, so they rely on
        /// Update having run at least once.
        /// </summary>
        Dictionary<Int32, PlayerController> allPlayers;

        /// <summary>
        /// A null value marks a player as alive; only such players can become owners in FindGoals.
        /// </summary>
        Dictionary<Int32, float?> PlayersRespawnTimes;

        /// <summary>
        /// Last state list answer, kept so enemies spawned after it arrived take its position and
        /// health.
        /// </summary>
        Dictionary<uint, EnemyState> enemyPositionList;

        /// <summary>
        /// Stores the callbacks, registers one handler per enemy opcode in gateHandler and reports
        /// the starting count of zero.
        /// </summary>
        internal EnemiesController(GameSettings gameSettings,
            Action<Vector3, DamageProfile, float> onPlayerHitted,
            Action<ProjectileStart> onFire,
            Action<BombSpawn> onBoom,
            Action<uint> onEnemyCountChanged,
            Action<bool, Vector3, bool> onEnemyKilled,
            Func<NetworkPrefabsList, Vector3, Quaternion, int, GameObject> NetworkInstantiate,
            Action<EnemyHit> onEnemyHit,
            Action<EnemyOwner> SetEnemyOwner,
            Action<Dictionary<uint, EnemyState>> SendPositionList,
            Action<EnemyDeath> OnEnemyDeadSynchonized,
            Action<uint[]> onSendDeathList,
            TimeController timeController,
            Int32 NetworkPlayerID,
            bool needEnemyPositionSynchonaze,
            Dictionary<OpCodes, Action<byte[]>> gateHandler)
        {
            this.gameSettings = gameSettings;
            this.onPlayerHitted = onPlayerHitted;
            this.onFire = onFire;
            this.onBoom = onBoom;
            this.onEnemyCountChanged = onEnemyCountChanged;
            this.onEnemyKilled = onEnemyKilled;
            this.NetworkInstantiate = NetworkInstantiate;
            this.onEnemyHit = onEnemyHit;
            this.SetEnemyOwner = SetEnemyOwner;
            this.timeController = timeController;
            this.OnEnemyDeadSynchonized = OnEnemyDeadSynchonized;
            this.NetworkPlayerID = NetworkPlayerID;
            this.onSendDeathList = onSendDeathList;
            this.SendPositionList = SendPositionList;
            this.needEnemyPositionSynchonaze = needEnemyPositionSynchonaze;

            // Dictionary.Add throws when the opcode already has a handler, so a gateHandler can
            // serve only one EnemiesController.
            gateHandler.Add(OpCodes.EnemyHit,
                (data) =>
                {
                    // Each handler fills a fresh packet from the raw bytes and hands it to the
                    // matching private method.
                    EnemyHitted(new EnemyHit().FillFromStream(data) as EnemyHit);
                });

            gateHandler.Add(OpCodes.EnemyOwner,
                (data) =>
                {
                    SetOwner(new EnemyOwner().FillFromStream(data) as EnemyOwner);
                });

            gateHandler.Add(OpCodes.EnemyDeath,
                (data) =>
                {
                    EnemyDead(new EnemyDeath().FillFromStream(data) as EnemyDeath);
                });

            gateHandler.Add(OpCodes.EnemyDeathList,
                (data) =>
                {
                    EnemyDeadList(new EnemyDeathList().FillFromStream(data) as EnemyDeathList);
                });

            gateHandler.Add(OpCodes.EnemyStateList,
                (data) =>
                {
                    EnemyStateList(new EnemyStateList().FillFromStream(data) as EnemyStateList);
                });

            onEnemyCountChanged((uint)enemies.Length);

            // Starts empty: no enemy has been reported dead yet.
            DeathListSynchronized = new uint[] { };
        }

        internal int EnemiesCount
        {
            get
            {
                return enemies.Length;
            }
        }

        /// <summary>
        /// Picks the next task from the distance to the target. Within fire range it is an Attack
        /// lasting one weapon cooldown; outside it is a half-second task with TypeTask left at the
        /// enum default, after making sure the noise offset is about half the distance long.
        /// </summary>
        private void OrganiseTask(EnemyData enemy, Vector3 playerPosition)
        {
            float distanceSquared = Vector3.SqrMagnitude(playerPosition - enemy.Enemy.transform.position);
            // Squared distances are compared throughout, so no square root is taken for the range
            // test.
            if (distanceSquared < enemy.Weapon.EnemyFireRange * enemy.Weapon.EnemyFireRange)
            {
                enemy.Task = new EnemyPredictedTask()
                {
                    TypeTask = EnemyTasks.Attack,
                    TimePeriod = enemy.Weapon.EnemyAttackCooldown,
                };
            }
            else
            {
                // Squared target noise length for half the distance: at distance 10,
                // distanceSquared 100 gives 25, a noise length of 5.
                float noiseLengthSquared = distanceSquared * 0.5f * 0.5f;
                // An offset that still fits is kept, so the aim point stays steady while the
                // distance changes little.
                if (!IsNoiseLengthOK(enemy.TargetNoiseOffset.sqrMagnitude, noiseLengthSquared))
                {
                    float noiseLength = Mathf.Sqrt(noiseLengthSquared);
                    // Retries random offsets until one fits: x and z each fall in [-noiseLength,
                    // noiseLength], so the squared length ranges from 0 to twice
                    // noiseLengthSquared, and with noise length 5 only values between 18.75 and 30
                    // are accepted.
                    while (!IsNoiseLengthOK(enemy.TargetNoiseOffset.sqrMagnitude, noiseLengthSquared))
                    {
                        enemy.TargetNoiseOffset = new Vector3(
                            UnityEngine.Random.Range(-1f, 1f),
                            0,
                            UnityEngine.Random.Range(-1f, 1f)) * noiseLength;
                    }
                }
                enemy.Task = new EnemyPredictedTask()
                {
                    TimePeriod = 0.5f,
                };
            }
        }

        /// <summary>
        /// Per-frame step. It refreshes the player maps, lets FindGoals reassign owners on its own
        /// timer, runs each owned enemy's task against its owner's position, and then sinks and
        /// removes dead bodies.
        /// </summary>
        internal void Update(Dictionary<Int32, PlayerController> allPlayers, 
                             Dictionary<Int32, float?> PlayersRespawnTimes, 
                             Int32 myID,
                             float sessionTime, float deltaTime)
        {
            this.allPlayers = allPlayers;
            this.PlayersRespawnTimes = PlayersRespawnTimes;

            // Null means the throttled pass over all enemies; it returns at once until
            // FindOwnerTimeout has passed since the last pass.
            FindGoals(null);
            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i].NetworkOwnerId == 0) continue;
                // The owner has left the player map, so only enemies owned by that player are
                // reassigned now; this enemy acts again from the next frame.
                if (!allPlayers.ContainsKey(enemies[i].NetworkOwnerId))
                {
                    FindGoals(enemies[i].NetworkOwnerId);
                }
                else
                {
                    Vector3 playerPosition = allPlayers[enemies[i].NetworkOwnerId].transform.position;
                    // For an owner in RemoteMode the enemy aims at PredictedPosition rather than
                    // the owner's transform.
                    if (allPlayers[enemies[i].NetworkOwnerId].RemoteMode)
                    {
                        playerPosition = allPlayers[enemies[i].NetworkOwnerId].PredictedPosition;
                    }

                    if (enemies[i].Task == null)
                    {
                        OrganiseTask(enemies[i], playerPosition);
                    }
                    // While the task is not InAction, the animation trigger for its type is set on
                    // every frame.
                    if (!enemies[i].Task.InAction)
                    {
                        if (enemies[i].Task.TypeTask == EnemyTasks.Attack)
                        {
                            enemies[i].Enemy.GetComponent<Animator>().SetTrigger("Attack");
                        }
                        if (enemies[i].Task.TypeTask == EnemyTasks.Moving)
                        {
                            enemies[i].Weapon.LostFocus();
                            enemies[i].Enemy.GetComponent<Animator>().SetTrigger("Run");
                        }
                    }
                    if (enemies[i].Task.TypeTask == EnemyTasks.Moving)
                    {
                        // The destination is the player shifted by the noise offset, so enemies
                        // spread around the player instead of converging on one point.
                        enemies[i].Enemy.Move(playerPosition + enemies[i].TargetNoiseOffset, deltaTime);
                        Vector3 enemyPosition = enemies[i].EnemyController.transform.position;
                        float playerEnemyDeltaSqr = Vector3.SqrMagnitude(playerPosition - enemyPosition);
                        // Outside fire range this adds back the deltaTime removed below, so a
                        // moving task keeps its 0.5 s until the enemy comes within range and only
                        // then runs out.
                        if (playerEnemyDeltaSqr > enemies[i].Weapon.EnemyFireRange * enemies[i].Weapon.EnemyFireRange)
                        {
                            enemies[i].Task.TimePeriod += deltaTime;
                        }
                        // Run events are throttled to one per random interval between the
                        // configured minimum and maximum.
                        if (enemies[i].nextRunOrIdleEventSendTime <= sessionTime)
                        {
                            Data.TriggerEvent.EnemyRun(enemies[i].EnemyController.EnemyType, enemyPosition);
                            enemies[i].nextRunOrIdleEventSendTime = sessionTime + UnityEngine.Random.Range(
                                gameSettings.MinTimeIntervalEnemyIdleOrRunEventSent,
                                gameSettings.MaxTimeIntervalEnemyIdleOrRunEventSent);
                        }
                    }
                    if (enemies[i].Task.TypeTask == EnemyTasks.Attack)
                    {
                        Vector3 deltaDirection = playerPosition - enemies[i].Enemy.transform.position;
                        // Turning is skipped within 0.1 units, since a near-zero direction gives
                        // no usable look rotation.
                        if (deltaDirection.sqrMagnitude > 0.01f)
                        {
                            enemies[i].Enemy.transform.rotation = Quaternion.LookRotation(deltaDirection, Vector3.up);
                        }
                        // The weapon is asked on every frame of an Attack task; a non-null profile
                        // means a hit landed.
                        DamageProfile attackProfile = enemies[i].Weapon.Attack(playerPosition, sessionTime, deltaTime);
                        // The hit counts only if the player is still within fire range after the
                        // call.
                        if (attackProfile != null &&
                            Vector3.SqrMagnitude(playerPosition - enemies[i].Enemy.transform.position) < enemies[i].Weapon.EnemyFireRange * enemies[i].Weapon.EnemyFireRange)
                        {
                            enemies[i].AttackCooldown = sessionTime + enemies[i].Weapon.EnemyAttackCooldown;
                            // Damage is applied here only for a player not in RemoteMode, at the
                            // midpoint between enemy and player, with multiplier 1.
                            if (!allPlayers[enemies[i].NetworkOwnerId].RemoteMode)
                            {
                                onPlayerHitted(0.5f * (enemies[i].Enemy.transform.position + playerPosition), attackProfile, 1);
                            }
                        }
                    }
                    // When the period runs out the task is cleared and OrganiseTask chooses a new
                    // one on the next frame.
                    enemies[i].Task.TimePeriod -= deltaTime;
                    if (enemies[i].Task.TimePeriod <= 0)
                    {
                        enemies[i].Task = null;
                    }
                }
            }

            // Walks backward so removing an entry only shifts entries already handled this frame.
            // Bodies more than ten from the end sink at 1 unit per second and the newest ten at
            // 0.025; with twelve bodies, indices 0 and 1 sink fast.
            for (int i = DeathList.Length - 1; i >= 0; i--)
            {
                DeathList[i].position += Vector3.down * deltaTime * (DeathList.Length - i > 10 ? 1 : 0.025f);
                // From y = 0, a slow body takes 40 seconds to pass -1 and be destroyed.
                if (DeathList[i].position.y < -1)
                {
                    UnityEngine.GameObject.Destroy(DeathList[i].gameObject);
                    // Removal shifts the later entries down one slot and then drops the last slot.
                    int numberToMove = DeathList.Length - i - 1;
                    if (numberToMove > 0)
                    {
                        Array.Copy(DeathList, i + 1, DeathList, i, numberToMove);
                    }
                    Array.Resize(ref DeathList, DeathList.Length - 1);
                }
            }
        }

        /// <summary>
        /// Same test, applied to the offset stored for enemies[enemyIndex].
        /// </summary>
        private bool IsNoiseLengthOK(int enemyIndex, float expectedNoiseVectorLengthSquared)
        {
            float len = enemies[enemyIndex].TargetNoiseOffset.sqrMagnitude;
            return IsNoiseLengthOK(len, expectedNoiseVectorLengthSquared);
        }

        /// <summary>
        /// Accepts a squared length strictly between 0.75 and 1.2 times the expected one, that is a
        /// length between about 0.87 and 1.1 times the expected length.
        /// </summary>
        private bool IsNoiseLengthOK(float actualSqrMagnitude, float expectedNoiseVectorLengthSquared)
        {
            return actualSqrMagnitude < expectedNoiseVectorLengthSquared * 1.2f &&
                   actualSqrMagnitude > expectedNoiseVectorLengthSquared * 0.75f;
        }

        /// <summary>
        /// Destroys every live enemy object, empties the array and reports a count of zero; bodies
        /// in DeathList and the numbers in DeathListSynchronized are kept.
        /// </summary>
        internal void ClearEnemies()
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                UnityEngine.GameObject.Destroy(enemies[i].Enemy.gameObject);
            }
            enemies = new EnemyData[0];
            onEnemyCountChanged((uint)enemies.Length);
        }
        
        /// <summary>
        /// Creates one enemy from the prefab, tunes its movement and weapon, hooks the weapon's
        /// launches to onFire, places it on the ground at worldPosition and appends it. A number
        /// already reported dead dies at once, and a number in the stored state list takes that
        /// position and health.
        /// </summary>
        private void SpawnEnemyInPoint(EnemyController enemyPrefab, Vector3 worldPosition, uint number)
        {
            GameObject spawnedEnemy = (UnityEngine.GameObject.Instantiate(enemyPrefab) as EnemyController).gameObject;
            EnemyMoveController moveController = spawnedEnemy.GetComponent<EnemyMoveController>();
            moveController.Tune(gameSettings);

            EnemyAttackController attackController = spawnedEnemy.GetComponent<EnemyAttackController>();
            // The launch callback turns the weapon's rays into one ProjectileStart with fixed
            // distance 20 and speed 30; nothing is sent when there are no rays.
            attackController.Tune(gameSettings,
                /*called when projectile launched*/ (launchTime, projectileLaunchData, damageProfile, enemyProjectilePrefabName) =>
                {
                    if (projectileLaunchData.Length > 0)
                    {
                        // The first ray's origin is the launch point for all rays, and each ray's
                        // direction becomes a short angle around Y; the ID is a random int from
                        // int.MinValue to int.MaxValue - 1, because the integer Random.Range
                        // excludes its maximum.
                        onFire(new ProjectileStart
                            {
                                ProjectileID = UnityEngine.Random.Range( int.MinValue, int.MaxValue),
                                LaunchPoint = projectileLaunchData[0].origin,
                                FlyDistance = 20,
                                Source = Misc.ProjectilesController.ProjectileSource.Enemy,
                                SourceEnemyType = enemyPrefab.EnemyType,
                                Speed = 30f,
                                StartFlightTime = launchTime,
                                ProjectilePrefab = enemyProjectilePrefabName,
                                DamageProfile = damageProfile,
                                LaunchAngles = Array.ConvertAll(projectileLaunchData, r => r.direction.AsShortAngleAroundY())
                            });
                    }
                }, 
                //damage profile
                spawnedEnemy.GetComponent<EnemyController>().DamageProfile);

            // The exact type is compared, so only a BombAttack itself, not a subclass, gets the
            // bomb and death callbacks.
            if (attackController.GetType() == typeof(BombAttack))
            {
                (attackController as BombAttack).onBomb = onBoom;
                (attackController as BombAttack).OnEnemyDeadSynchonized = OnEnemyDeadSynchonized;
            }
            // Enemies stand on y = 0 whatever height the spawn point had.
            worldPosition.y = 0;
            moveController.transform.position = worldPosition;
            moveController.GetComponent<Animator>().SetTrigger("Run");

            // The controller carries the same number as the record, the identity used in network
            // packets.
            spawnedEnemy.GetComponent<EnemyController>().number = number;

            Array.Resize(ref enemies, enemies.Length + 1);
            enemies[enemies.Length - 1] = new EnemyData
            {
                number = number,
                EnemyController = spawnedEnemy.GetComponent<EnemyController>(),
                Enemy = moveController,
                Weapon = attackController,
                AttackCooldown = 0,
                TargetNoiseOffset = Vector3.zero
            };
            // The count goes up before the death check, so an enemy already reported dead raises
            // it and then lowers it again through SetDead.
            onEnemyCountChanged((uint)enemies.Length);
            // This number was already reported dead, possibly before it spawned here, so it dies
            // at once at the far-off placeholder point and takes no state.
            if (IndexOfUInt(DeathListSynchronized, number) != -1)
            {
                SetDead(number, new Vector3(-1000, 0, -1000), new Vector3(-1000, 0, -1000));
                return;
            }
            
            if (enemyPositionList != null && enemyPositionList.ContainsKey(number))
            {
                enemies[enemies.Length - 1].EnemyController.transform.position = 
                    new Vector3(enemyPositionList[number].positionX, 0, enemyPositionList[number].positionZ);
                    
                enemies[enemies.Length - 1].EnemyController.HealthPoints = enemyPositionList[number].lives;
            }
        }

        /// <summary>
        /// Picks a uniformly random point in the box collider's local box, offset by its center and
        /// converted through its transform, and spawns there. The out value keeps the point's y,
        /// while the enemy is placed at y = 0, and later spawn steps may move it again.
        /// </summary>
        internal void CreateEnemy(EnemyController enemyPrefab, BoxCollider spawnArea, uint number, out Vector3 newEnemySpawnWorldPosition)
        {
            Vector3 spawnAreaHalfSize = spawnArea.size * 0.5f;
            Vector3 newEnemyLocalRandomOffset = new Vector3(
                UnityEngine.Random.Range(-spawnAreaHalfSize.x, spawnAreaHalfSize.x),
                UnityEngine.Random.Range(-spawnAreaHalfSize.y, spawnAreaHalfSize.y),
                UnityEngine.Random.Range(-spawnAreaHalfSize.z, spawnAreaHalfSize.z));
            newEnemySpawnWorldPosition = spawnArea.transform.TransformPoint(spawnArea.center + newEnemyLocalRandomOffset);
            SpawnEnemyInPoint(enemyPrefab, newEnemySpawnWorldPosition, number);
        }

        /// <summary>
        /// Applies a hit reported by another peer to every entry with that number: health is set
        /// from the packet, the Hit animation plays, the enemy snaps to the packet position and the
        /// damage event fires.
        /// </summary>
        private void EnemyHitted(EnemyHit packet)
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i].number == packet.number)
                {
                    // Damage is the difference from the local health; a packet that reports more
                    // health than is held here counts as no damage.
                    int damage = enemies[i].EnemyController.HealthPoints - packet.healthPoints;
                    enemies[i].EnemyController.HealthPoints = packet.healthPoints;
                    enemies[i].EnemyController.GetComponent<Animator>().SetTrigger("Hit");
                    var correctPosition = new Vector3(packet.positionX, 0, packet.positionZ);
                    enemies[i].EnemyController.transform.position = correctPosition;
                    
                    // With 100 local health and 70 in the packet, the event reports 30 damage.
                    ExampleProject.Data.TriggerEvent.EnemyHitted((uint)Mathf.Max(damage, 0), enemies[i].EnemyController.EnemyType, correctPosition); 
                }
            }
        }

        /// <summary>
        /// Records the number before killing it, so a spawn that arrives later dies at once; unlike
        /// EnemyDeadList, it appends without checking for duplicates. The hit normal becomes the
        /// body's facing direction.
        /// </summary>
        void EnemyDead(ExampleProject.DTO.Packets.EnemyDeath packet)
        {
            Array.Resize(ref DeathListSynchronized, DeathListSynchronized.Length + 1);
            DeathListSynchronized[DeathListSynchronized.Length - 1] = packet.number;
            SetDead(packet.number,
                new Vector3(packet.hitPositionX, 0, packet.hitPositionZ),
                new Vector3(packet.hitNormalPositionX, 0, packet.hitNormalPositionZ));
        }

        /// <summary>
        /// Linear search returning the first index of value, or -1 when it is absent or arr is
        /// empty.
        /// </summary>
        int IndexOfUInt(uint[] arr, uint value)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == value)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// An answer merges another peer's death list into this one; a request is answered with
        /// this peer's full list.
        /// </summary>
        void EnemyDeadList(EnemyDeathList packet)
        {
            if (packet.IsAnswer)
            {
                //DOWNLOAD - other device send the list
                for (int i = 0; i < packet.deadlist.Length; i++)
                {
                    // Only numbers not yet known are added and killed, so a repeated answer
                    // changes nothing.
                    if (IndexOfUInt(DeathListSynchronized, packet.deadlist[i]) == -1)
                    {
                        Array.Resize(ref DeathListSynchronized, DeathListSynchronized.Length + 1);
                        DeathListSynchronized[DeathListSynchronized.Length - 1] = packet.deadlist[i];

                        // No hit point is known, so the far-off placeholder is used; a number with
                        // no live enemy here is only recorded, for a later spawn.
                        SetDead(packet.deadlist[i],
                            new Vector3(-1000, 0, -1000),
                            new Vector3(-1000, 0, -1000));
                    }
                }

            }
            else
            {
                //UPLOAD - other device ask the list
                onSendDeathList(DeathListSynchronized);
            }
        }

        /// <summary>
        /// Kills the live enemy with this number, if any. It raises the death event, turns the body
        /// to face along rotation, plays Die, queues the body in DeathList and removes its
        /// collider. It then swap-removes the enemy from enemies before reporting the kill and the
        /// new count. rotation is used as a look direction, not as angles.
        /// </summary>
        void SetDead(uint number, Vector3 position, Vector3 rotation)
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i].number == number)
                {
                    bool isBoss = enemies[i].EnemyController.IsBoss;
                    // Ownership is read before the record is overwritten.
                    bool isMyEnemy = enemies[i].NetworkOwnerId == NetworkPlayerID;
                    ExampleProject.Data.TriggerEvent.EnemyDied(enemies[i].EnemyController.EnemyType, position);
                    enemies[i].Enemy.transform.rotation = Quaternion.LookRotation(rotation, Vector3.up);
                    enemies[i].Enemy.transform.GetComponent<Animator>().SetTrigger("Die");

                    Array.Resize(ref DeathList, DeathList.Length + 1);
                    DeathList[DeathList.Length - 1] = enemies[i].Enemy.transform;

                    // Only the collider goes: the body stays to sink while nothing is left on it
                    // to be hit.
                    UnityEngine.GameObject.Destroy(enemies[i].Enemy.transform.collider);
                    // The last record fills the freed slot and the array shrinks by one, so
                    // enemies are not kept in spawn order.
                    enemies[i] = enemies[enemies.Length - 1];
                    Array.Resize(ref enemies, enemies.Length - 1);
                    onEnemyKilled(isBoss, position, isMyEnemy);
                    onEnemyCountChanged((uint)enemies.Length);
                }
            }
        }

        /// <summary>
        /// Applies an ownership packet when the new owner is in allPlayers and ignores it
        /// otherwise, so a packet naming owner 0 has no effect unless some player has ID 0. The
        /// owner's transform becomes currentGoal, which EnemyController.GetPath paths toward, and a
        /// random timeout blocks reassignment by FindGoals.
        /// </summary>
        void SetOwner(EnemyOwner packet)
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i].number == packet.numberEnemy && allPlayers.ContainsKey(packet.numberOwner))
                {
                    enemies[i].NetworkOwnerId = packet.numberOwner;
                    enemies[i].EnemyController.currentGoal = allPlayers[packet.numberOwner].transform;
                    enemies[i].TimeMayChangedOwner = timeController.SessionTime + UnityEngine.Random.Range(gameSettings.ChangeOwnerTimeoutMin,
                                                                                                   gameSettings.ChangeOwnerTimeoutMax);
                }
            }
        }

        /// <summary>
        /// An answer is applied only once, while this peer still needs synchronizing; a request is
        /// answered only after this peer is synchronized, with a snapshot of every live enemy.
        /// </summary>
        void EnemyStateList(EnemyStateList packet)
        {
            if (packet.IsAnswer)
            {
                if (needEnemyPositionSynchonaze)
                {
                    // Kept for enemies that spawn later with one of these numbers.
                    enemyPositionList = packet.list;
                    for (int i = 0; i < enemies.Length; i++)
                    {
                        if (packet.list.ContainsKey(enemies[i].number))
                        {
                            enemies[i].EnemyController.transform.position =
                                new Vector3(packet.list[enemies[i].number].positionX,
                                            0,
                                            packet.list[enemies[i].number].positionZ);
                            enemies[i].EnemyController.HealthPoints = packet.list[enemies[i].number].lives;
                        }
                    }
                    // From here on, later answers are ignored and requests are answered.
                    needEnemyPositionSynchonaze = false;
                }
            }
            else
            {
                if (!needEnemyPositionSynchonaze)
                {
                    // Dictionary.Add throws if two live enemies share a number.
                    Dictionary<uint, EnemyState> toSend = new Dictionary<uint, EnemyState>();
                    for (int i = 0; i < enemies.Length; i++)
                    {
                        toSend.Add(enemies[i].number,
                            new EnemyState()
                            {
                                positionX = enemies[i].EnemyController.transform.position.x,
                                positionZ = enemies[i].EnemyController.transform.position.z,
                                lives = enemies[i].EnemyController.HealthPoints
                            });
                    }
                    SendPositionList(toSend);
                }
            }
            
        }

        /// <summary>
        /// Time of the last throttled pass; since it starts at 0, the first pass runs once
        /// SessionTime reaches FindOwnerTimeout.
        /// </summary>
        float lastTimeFinding = 0;

        /// <summary>
        /// Reassigns enemies to the nearest alive player, that is one whose respawn time is null.
        /// With null it covers all enemies but runs at most once per FindOwnerTimeout; with a
        /// player ID it runs at once for that player's enemies and clears ownership to 0 when that
        /// player is still nearest. Either way, enemies whose TimeMayChangedOwner is still ahead
        /// are skipped.
        /// </summary>
        internal void FindGoals(int? deadPlayerId)
        {
            if (deadPlayerId == null)
            {
                if (timeController.SessionTime < lastTimeFinding + gameSettings.FindOwnerTimeout)
                {
                    return;
                }
                lastTimeFinding = timeController.SessionTime;
            }
            for (int i = 0; i < enemies.Length; i++)
            {
                if (deadPlayerId != null && deadPlayerId != enemies[i].NetworkOwnerId)
                {
                    continue;
                }

                if (enemies[i].TimeMayChangedOwner > timeController.SessionTime)
                {
                    continue;
                }
                // If no player is alive, the owner keeps its previous value. Example: players 3
                // and 7 alive at distances 4 and 2 give squared 16 and 4, so player 7 becomes the
                // owner.
                float minSqrDistance = float.MaxValue;
                int lastOwner = enemies[i].NetworkOwnerId;
                foreach (KeyValuePair<int, float?> player in PlayersRespawnTimes)
                {
                    if (player.Value == null)
                    {
                        // The strict comparison gives a tie to the player met first in the
                        // dictionary.
                        float sqrDistance = Vector3.SqrMagnitude(allPlayers[player.Key].transform.position - enemies[i].EnemyController.transform.position);
                        if (sqrDistance < minSqrDistance)
                        {
                            enemies[i].NetworkOwnerId = player.Key;
                            minSqrDistance = sqrDistance;
                        }
                    }
                }
                if(deadPlayerId != null && enemies[i].NetworkOwnerId == deadPlayerId)
                {
                    enemies[i].NetworkOwnerId = 0;
                }
                // The new owner is set locally at once and broadcast with the enemy's position;
                // TimeMayChangedOwner changes only when an EnemyOwner packet goes through
                // SetOwner.
                if (lastOwner != enemies[i].NetworkOwnerId)
                {
                    SetEnemyOwner(new EnemyOwner
                    {
                        numberEnemy = enemies[i].number,
                        numberOwner = enemies[i].NetworkOwnerId,
                        positionX = enemies[i].EnemyController.transform.position.x,
                        positionZ = enemies[i].EnemyController.transform.position.z
                    });
                }
            }
        }

        /// <summary>
        /// Applies a local hit to the enemy whose root transform matches the hit collider's root,
        /// and only when this peer owns it. A lethal hit is only broadcast as EnemyDeath, leaving
        /// local health and the record unchanged here; otherwise health drops and EnemyHit is sent.
        /// Only the first match is handled.
        /// </summary>
        internal void OnEnemyHitted(RaycastHit hitInfo, ExampleProject.DTO.DamageProfile damage, float damageMultiplier)
        {
            Transform root = hitInfo.collider.transform.root;
            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i].Enemy.transform == root && enemies[i].NetworkOwnerId == NetworkPlayerID)
                {
                    // Resistances and the multiplier turn the raw damage profile into an integer
                    // amount.
                    int finalDamage = enemies[i].EnemyController.ResistanceProfile.CalculateFinalDamage(damage, damageMultiplier);
                    // A hit equal to the remaining health is lethal: 30 health and 30 damage send
                    // a death.
                    if (enemies[i].EnemyController.HealthPoints <= finalDamage)
                    {
                        OnEnemyDeadSynchonized(new EnemyDeath
                        {
                            number = enemies[i].number,
                            hitPositionX = hitInfo.point.x,
                            hitPositionZ = hitInfo.point.z,
                            hitNormalPositionX = hitInfo.normal.x,
                            hitNormalPositionZ = hitInfo.normal.z
                        });
                    }
                    else
                    {
                        enemies[i].EnemyController.HealthPoints -= finalDamage;
                        onEnemyHit(new EnemyHit
                                    {
                                        number = enemies[i].number,
                                        healthPoints = enemies[i].EnemyController.HealthPoints,
                                        positionX = enemies[i].EnemyController.transform.position.x,
                                        positionZ = enemies[i].EnemyController.transform.position.z
                                    });
                    }
                    return;
                }
            }
        }
    }
}
