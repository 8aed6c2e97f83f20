/*
 * Runs client-side projectile flight, hit handling and bomb bursts for shots that arrive as
 * network packets. The constructor registers two handlers in the shared opcode table. A
 * ProjectileStart packet becomes one projectile per launch angle. A BombSpawn packet either spawns
 * a ring, random, spiral or ray burst of projectiles or applies an area wave. Update, called each
 * frame with the session time, moves every projectile along a path computed from its start point,
 * raycasts the segment it covered, reports hits through the player or enemy callbacks, spawns
 * timed hit effects and removes projectiles that hit or reach their range. A removed projectile
 * that carries explosion settings feeds a BombSpawn back through onProjectileExploded.
 */
using System;
using System.Collections.Generic;
using ExampleProject.DTO;
using ExampleProject.DTO.Packets;
using ExampleProject.Enums;
using ExampleProject.EntityControllers;
using UnityEngine;

namespace ExampleProject.Misc
{
    internal class ProjectilesController
    {
        #region Structs

        /// <summary>
        /// The float is a damage multiplier: direct projectile hits pass 1.0, bomb waves pass the
        /// squared ratio of radius to hit distance.
        /// </summary>
        internal delegate void OnEntityHitted(RaycastHit raycastHit, DamageProfile damageProfile, float damageMultiplier);

        /// <summary>
        /// Selects the hit layer mask through Defaults.GetHitMask and decides which fired event a
        /// projectile raises.
        /// </summary>
        internal enum ProjectileSource : byte
        {
            Player,
            Enemy
        }

        /// <summary>
        /// Holds the state of one projectile; its position is recomputed from StartPosition and
        /// elapsed time each frame, not accumulated.
        /// </summary>
        private class FlyingProjectile
        {
            /// <summary>
            /// Shared by every projectile of one ProjectileStart, and used as the key for explosion
            /// de-duplication; burst projectiles all get 0.
            /// </summary>
            internal int ProjectileID;
            /// <summary>
            /// Only the projectile at index 0 of a launch or burst raises the fired event, so a
            /// multi-angle shot is reported once.
            /// </summary>
            internal bool IsFirstProjectileInSerie;
            internal Transform ProjectilePrefab;
            /// <summary>
            /// Stays null until the first Update in which the flight time is non-negative, which
            /// also marks the frame where the fired event is raised.
            /// </summary>
            internal Transform ProjectileTransform;
            internal Vector3 StartPosition;
            /// <summary>
            /// Start of the next frame's hit ray; it remains at StartPosition during the frame the
            /// visual is created.
            /// </summary>
            internal Vector3 CurrentPosition;
            internal Vector3 FlightDirection;
            internal float ProjectileSpeed;
            internal float ProjectileFlyDistance;
            /// <summary>
            /// A session time that may lie in the future, which delays later burst pulses until
            /// their turn.
            /// </summary>
            internal float StartFlightTime;
            internal bool IsPiercingProjectile;
            internal bool BallisticTrajectory;
            internal DamageProfile Damage;
            internal ProjectileSource Source;
            internal WeaponIDs? SourceWeaponID;
            internal EnemyTypes? SourceEnemyType;
            internal BombSettings ProjectileExplosion;

            internal LayerMask HitMask;
            /// <summary>
            /// Used only by piercing projectiles, as a set of objects already hit so that
            /// overlapping rays on later frames don't hit the same object twice.
            /// </summary>
            internal Dictionary<GameObject, DummyClass> HittedGameObjects;
        }

        private class HitEffect
        {
            internal Transform HitEffectTransform;
            /// <summary>
            /// Session time at or after which Update destroys the effect.
            /// </summary>
            internal float DestroyTime;
        }

        #endregion

        /// <summary>
        /// Update removes entries while iterating and steps its index back after each removal.
        /// </summary>
        private List<FlyingProjectile> flyingProjectiles = new List<FlyingProjectile>();
        private OnEntityHitted onPlayerHitted;
        private OnEntityHitted onEnemyHitted;
        private GameSettings gameSettings;
        private Func<HitParticleTypes, Transform> projectileHitPrefabResolver;
        private Transform projectileHitPrefabPoison;
        private Transform projectileHitPrefabFire;
        private List<HitEffect> existingHitEffects = new List<HitEffect>();
        /// <summary>
        /// Set of parent projectile IDs whose explosion was already handled, so a projectile
        /// explodes once even if both the local flight end and a BombSpawn packet report it.
        /// </summary>
        private Dictionary<int, DummyClass> explodingProjectilesExplodes = new Dictionary<int, DummyClass>();
        private Action<BombSpawn> onProjectileExploded;
        /// <summary>
        /// Last session time passed to Update; bursts and hit effects time themselves from it.
        /// </summary>
        private float sessionTime;

        /// <summary>
        /// Used as the value type of dictionaries that serve as sets; the stored values are always
        /// null and only the keys matter.
        /// </summary>
        private class DummyClass { }

        /// <summary>
        /// The gate handler table is a shared dictionary; Dictionary.Add throws if either opcode
        /// already has a handler, so one controller can register per table.
        /// </summary>
        internal ProjectilesController(
            OnEntityHitted onPlayerHitted, OnEntityHitted onEnemyHitted,
            GameSettings gameSettings,
            Action<BombSpawn> onProjectileExploded,
            Action<ProjectileStart> onPlayerFired,
            Dictionary<OpCodes, Action<byte[]>> gateHandler)
        {
            this.onPlayerHitted = onPlayerHitted;
            this.onEnemyHitted = onEnemyHitted;
            this.gameSettings = gameSettings;
            this.onProjectileExploded = onProjectileExploded;

            // Builds a lookup from hit type to effect prefab; a duplicate hit type in the settings
            // array makes Add throw here.
            var hitVFXPrefabsPerEnemyType = new Dictionary<HitParticleTypes, Transform>();
            for (int i = 0; i < gameSettings.EnemyHitParticlesPerHitType.Length; i++)
            {
                hitVFXPrefabsPerEnemyType.Add(
                    gameSettings.EnemyHitParticlesPerHitType[i].EnemyType,
                    gameSettings.EnemyHitParticlesPerHitType[i].Prefab);
            }
            // Requesting a hit type that is not in the settings throws KeyNotFoundException when a
            // hit effect is created.
            projectileHitPrefabResolver = (HitParticleTypes enemyType) => { return hitVFXPrefabsPerEnemyType[enemyType]; };
            projectileHitPrefabPoison = gameSettings.EnemyHitParticlesPoison;
            projectileHitPrefabFire = gameSettings.EnemyHitParticlesFire;
            
            // Decodes the packet, queues its projectiles, then reports only player-sourced
            // launches through onPlayerFired.
            gateHandler.Add(OpCodes.ProjectileStart, (byte[] data) => {
                var projectileLaunch = new ProjectileStart().FillFromStream(data) as ProjectileStart;
                Fire(projectileLaunch);
                if (projectileLaunch.Source == ProjectileSource.Player)
                    onPlayerFired(projectileLaunch);
            });
            // Bomb packets decode straight into Boom, which also receives the locally built
            // explosions routed back through onProjectileExploded.
            gateHandler.Add(OpCodes.BombSpawn, (byte[] data) => {
                Boom(new BombSpawn().FillFromStream(data) as BombSpawn);
            });
        }

        /// <summary>
        /// Queues one projectile without creating its visual; the object is instantiated later by
        /// Update once the start time is reached.
        /// </summary>
        private void Fire(
            int projectileID, bool isFirstProjectileInSerie, float startFlightTime,
            NetworkPrefabsList projectilePrefab, Vector3 startPoint,
            float direction, float speed, float flyDistance, bool isPiercingProjectile, bool ballisticTrajectory,
            DamageProfile damage,
            ProjectileSource source, WeaponIDs? sourceWeaponID, EnemyTypes? sourceEnemyType,
            BombSettings projectileExposion)
        {
            flyingProjectiles.Add(new FlyingProjectile()
            {
                ProjectileID = projectileID,
                IsFirstProjectileInSerie = isFirstProjectileInSerie,
                ProjectilePrefab = NetworkPrefabsCache.Get(projectilePrefab).transform,
                StartPosition = startPoint,
                CurrentPosition = startPoint,
                FlightDirection = Quaternion.AngleAxis(direction, Vector3.up) * Vector3.forward,
                ProjectileSpeed = speed,
                ProjectileFlyDistance = flyDistance,
                StartFlightTime = startFlightTime,
                IsPiercingProjectile = isPiercingProjectile,
                BallisticTrajectory = ballisticTrajectory,
                Damage = damage,
                Source = source,
                SourceWeaponID = sourceWeaponID,
                SourceEnemyType = sourceEnemyType,
                ProjectileExplosion = projectileExposion,

                HitMask = (LayerMask)Defaults.GetHitMask(source),
                HittedGameObjects = new Dictionary<GameObject, DummyClass>()
            });
        }

        /// <summary>
        /// Expands one launch into one projectile per angle, all sharing ID, start time, start
        /// point and damage.
        /// </summary>
        private void Fire(ProjectileStart launchData)
        {
            for (int i = 0; i < launchData.LaunchAngles.Length; i++)
            {
                // Packet angles are integers; multiplying by the fixed factor converts them to the
                // degree value that Quaternion.AngleAxis expects.
                Fire(launchData.ProjectileID,
                    isFirstProjectileInSerie: i == 0,
                    startFlightTime: launchData.StartFlightTime,
                    projectilePrefab: launchData.ProjectilePrefab,
                    startPoint: launchData.LaunchPoint,
                    direction: launchData.LaunchAngles[i] * 0.0054933317f,
                    speed: launchData.Speed,
                    flyDistance: launchData.FlyDistance,
                    isPiercingProjectile: launchData.IsPiercingProjectile,
                    ballisticTrajectory: launchData.BallisticTrajectory,
                    damage: launchData.DamageProfile,
                    source: launchData.Source,
                    sourceWeaponID: launchData.SourceWeaponID,
                    sourceEnemyType: launchData.SourceEnemyType,
                    projectileExposion: launchData.ExplodingProjectileDetails);
            }
        }

        /// <summary>
        /// Handles every bomb form; the four burst forms queue projectiles with staggered start
        /// times, while the wave form applies damage immediately.
        /// </summary>
        private void Boom(BombSpawn bombSpawnData)
        {
            if (bombSpawnData.IsProjectileExplosion)
            {
                // A projectile explosion whose parent ID is already recorded is dropped, whichever
                // path reported it first.
                if (explodingProjectilesExplodes.ContainsKey(bombSpawnData.ParentProjectileID))
                    return;
                explodingProjectilesExplodes.Add(bombSpawnData.ParentProjectileID, null);
            }

            // Seeding from the packet makes the random burst angles repeat for a given seed, so
            // receivers of the same packet produce the same pattern.
            var random = new System.Random((int)bombSpawnData.Seed);
            // Bombs carry only X and Z; the height is fixed at 1.
            var boomPosition = new Vector3(bombSpawnData.SpawnPointX, 1, bombSpawnData.SpawnPointZ);
            var settings = bombSpawnData.BombSettings.GetFormedSettings();
            if (settings is BombSettings.BombParticlesCircle)
            {
                var data = settings as BombSettings.BombParticlesCircle;
                var explosionPrefab = NetworkPrefabsCache.Get(data.ExplosionPrefab).transform;
                GameObject.Instantiate(explosionPrefab, boomPosition, explosionPrefab.rotation);

                // Example: 12 projectiles over 3 pulses gives 4 per pulse, spaced 360/4 = 90
                // degrees; an EmissionDuration of 1 gives pulses at 0, 0.5 and 1.0 seconds after
                // the current session time.
                int projectileInPulse = Mathf.Max(1, data.ProjectilesTotal / data.EmissionPulsesCount);
                float projectileAngleOffset = 360f / projectileInPulse;
                float pulseOffset = data.EmissionPulsesCount > 1 ? data.EmissionDuration / (data.EmissionPulsesCount - 1) : 0f;

                for (int pulseIndex = 0; pulseIndex < data.EmissionPulsesCount; pulseIndex++)
                {
                    // Each pulse rotates the whole ring by a random angle, so successive rings do
                    // not line up.
                    float serieAngle = (float)random.NextDouble() * 360f;
                    for (int i = 0; i < projectileInPulse; i++)
                    {
                        // Burst projectiles get ID 0 and no explosion settings, so they never
                        // explode again themselves.
                        Fire(default(int),
                            isFirstProjectileInSerie: i == 0 && pulseIndex == 0,
                            startFlightTime: sessionTime + pulseOffset * pulseIndex,
                            projectilePrefab: data.ProjectilePrefabName,
                            startPoint: boomPosition, 
                            direction: projectileAngleOffset * i + serieAngle,
                            speed: data.ProjectileFlySpeed,
                            flyDistance: data.ProjectileFlyDistance,
                            isPiercingProjectile: data.ProjectileIsPiercing,
                            ballisticTrajectory: false,
                            damage: data.ProjectileDamage,
                            source: bombSpawnData.Source,
                            sourceWeaponID: null,
                            sourceEnemyType: null,
                            projectileExposion: null);
                    }
                }
            }
            else if (settings is BombSettings.BombParticlesRandom)
            {
                var data = settings as BombSettings.BombParticlesRandom;
                var explosionPrefab = NetworkPrefabsCache.Get(data.ExplosionPrefab).transform;
                GameObject.Instantiate(explosionPrefab, boomPosition, explosionPrefab.rotation);

                // Every projectile is its own pulse with a random heading; 5 projectiles over 2
                // seconds start 0.5 seconds apart.
                float pulseOffset = data.ProjectilesTotal > 1 ? data.EmissionDuration / (data.ProjectilesTotal - 1) : 0f;
                for (int i = 0; i < data.ProjectilesTotal; i++)
                {
                    Fire(default(int),
                        isFirstProjectileInSerie: i == 0,
                        startFlightTime: sessionTime + pulseOffset * i,
                        
                        projectilePrefab: data.ProjectilePrefabName,
                        startPoint: boomPosition,
                        direction: (float)random.NextDouble() * 360f,
                        speed: data.ProjectileFlySpeed,
                        flyDistance: data.ProjectileFlyDistance,
                        isPiercingProjectile: data.ProjectileIsPiercing,
                        ballisticTrajectory: false,
                        damage: data.ProjectileDamage,

                        source: bombSpawnData.Source,
                        sourceWeaponID: null,
                        sourceEnemyType: null,
                        projectileExposion: null);
                }
            }
            else if (settings is BombSettings.BombParticlesSpiral)
            {
                var data = settings as BombSettings.BombParticlesSpiral;
                var explosionPrefab = NetworkPrefabsCache.Get(data.ExplosionPrefab).transform;
                GameObject.Instantiate(explosionPrefab, boomPosition, explosionPrefab.rotation);

                // Example: 12 projectiles on 3 arms gives 4 shots per arm, arms 120 degrees apart;
                // a duration of 1.5 spaces the shots 0.5 seconds apart.
                int projectileInSpiral = Mathf.Max(1, data.ProjectilesTotal / data.SpiralArmsCount);
                float projectileAngleOffset = 360f / data.SpiralArmsCount;
                float pulseOffset = projectileInSpiral > 1 ? data.EmissionDuration / (projectileInSpiral - 1) : 0f;

                for (int pulseIndex = 0; pulseIndex < projectileInSpiral; pulseIndex++)
                {
                    float startFlightTime = pulseOffset * pulseIndex;
                    // Rotation grows with each pulse's delay; at RotationSpeed 60 the four pulses
                    // above turn by 0, 30, 60 and 90 degrees.
                    float serieAngle = startFlightTime * data.RotationSpeed;
                    for (int firingAngle = 0; firingAngle < data.SpiralArmsCount; firingAngle++)
                    {
                        Fire(default(int),
                            isFirstProjectileInSerie: firingAngle == 0 && pulseIndex == 0,
                            startFlightTime: sessionTime + startFlightTime,
                            projectilePrefab: data.ProjectilePrefabName,
                            startPoint: boomPosition,
                            direction: projectileAngleOffset * firingAngle + serieAngle,
                            speed: data.ProjectileFlySpeed,
                            flyDistance: data.ProjectileFlyDistance,
                            isPiercingProjectile: data.ProjectileIsPiercing,
                            ballisticTrajectory: false,
                            damage: data.ProjectileDamage,
                            
                            source: bombSpawnData.Source,
                            sourceWeaponID: null,
                            sourceEnemyType: null,
                            projectileExposion: null);
                    }
                }
            }
            else if (settings is BombSettings.BombParticlesRay)
            {
                var data = settings as BombSettings.BombParticlesRay;
                var explosionPrefab = NetworkPrefabsCache.Get(data.ExplosionPrefab).transform;
                GameObject.Instantiate(explosionPrefab, boomPosition, explosionPrefab.rotation);

                // A single stream that turns over time: with 5 projectiles over 2 seconds and
                // RotationSpeed 45, headings are 0, 22.5, 45, 67.5 and 90 degrees.
                float pulseOffset = data.ProjectilesTotal > 1 ? data.EmissionDuration / (data.ProjectilesTotal - 1) : 0f;
                for (int pulseIndex = 0; pulseIndex < data.ProjectilesTotal; pulseIndex++)
                {
                    float startFlightTime = pulseOffset * pulseIndex;
                    Fire(default(int),
                        isFirstProjectileInSerie: pulseIndex == 0,
                        startFlightTime: sessionTime + startFlightTime,
                        projectilePrefab: data.ProjectilePrefabName,
                        startPoint: boomPosition,
                        direction: startFlightTime * data.RotationSpeed,
                        speed: data.ProjectileFlySpeed,
                        flyDistance: data.ProjectileFlyDistance,
                        isPiercingProjectile: data.ProjectileIsPiercing,
                        ballisticTrajectory: false,
                        damage: data.ProjectileDamage,
                        
                        source: bombSpawnData.Source,
                        sourceWeaponID: null,
                        sourceEnemyType: null,
                        projectileExposion: null);
                }
            }
            else if (settings is BombSettings.BombWave)
            {
                var data = settings as BombSettings.BombWave;
                var explosionPrefab = NetworkPrefabsCache.Get(data.ExplosionPrefab).transform;
                // Only the wave form configures its effect instance, passing the radius to the
                // BombWaveEffect component on the prefab.
                var instance = GameObject.Instantiate(explosionPrefab, boomPosition, explosionPrefab.rotation) as Transform;
                var vfx = instance.GetComponent<BombWaveEffect>();
                vfx.MaxRadius = data.ExplosionRadius;

                // Damage is applied at once to every collider in range on the source's hit mask,
                // with no projectiles queued.
                var hittableEntities = Physics.OverlapSphere(boomPosition, data.ExplosionRadius, Defaults.GetHitMask(bombSpawnData.Source));
                for (int i = 0; i < hittableEntities.Length; i++)
                {
                    RaycastHit hitInfo;
                    // Aims at the collider's root position flattened to the ground plane, so the
                    // ray runs horizontally from the bomb height.
                    var direction = hittableEntities[i].transform.root.position - boomPosition;
                    direction.y = 0f;
                    if (hittableEntities[i].Raycast(new Ray(boomPosition, direction), out hitInfo, float.MaxValue))
                    {
                        // Damage rises toward the centre: with radius 4, a hit 2 units away gives
                        // 16/4 = 4, and a hit at the edge gives 1.
                        float multiplier = (data.ExplosionRadius * data.ExplosionRadius) / (hitInfo.point - boomPosition).sqrMagnitude;

                        // A struck player goes through the player callback, his own copy only, as
                        // a shot does; anything else through the enemy callback.
                        if (hittableEntities[i].gameObject.layer == (int)LayerNames.Player)
                        {
                            var player = hittableEntities[i].transform.root.GetComponent<PlayerController>();
                            if (player && !player.RemoteMode)
                                onPlayerHitted(hitInfo, data.MaxRadiusDamage, multiplier);
                        }
                        else
                            onEnemyHitted(hitInfo, data.MaxRadiusDamage, multiplier);
                    }
                }
            }
            // The exploded event is raised for every bomb form that got past the de-duplication
            // check.
            Data.TriggerEvent.BombExploded(boomPosition);
            if (bombSpawnData.IsCharacterBombCaruselExplosion)
            {
                Data.TriggerEvent.CharacterBombCarusel(bombSpawnData.BombCaruselCharacterType.Value, boomPosition);
            }
        }

        /// <summary>
        /// Destroys every projectile visual and hit effect and empties both lists.
        /// </summary>
        internal void Clear()
        {
            for (int i = 0; i < flyingProjectiles.Count; i++)
            {
                if (flyingProjectiles[i].ProjectileTransform)
                {
                    GameObject.Destroy(flyingProjectiles[i].ProjectileTransform.gameObject);
                }
            }
            flyingProjectiles.Clear();

            for (int i = 0; i < existingHitEffects.Count; i++)
            {
                GameObject.Destroy(existingHitEffects[i].HitEffectTransform.gameObject);
            }
            existingHitEffects.Clear();
        }

        /// <summary>
        /// Must run every frame; sessionTime positions projectiles absolutely, while deltaTime sets
        /// only the length of the hit ray.
        /// </summary>
        internal void Update(float sessionTime, float deltaTime)
        {
            // Stored first so that bursts and hit effects created during this frame time
            // themselves from the current value.
            this.sessionTime = sessionTime;

            for (int i = 0; i < flyingProjectiles.Count; i++)
            {
                var projectile = flyingProjectiles[i];

                // A negative flight time means a delayed pulse whose turn has not come; it is
                // skipped without moving or raycasting.
                var currentFlyTime = sessionTime - projectile.StartFlightTime;
                if (currentFlyTime >= 0)
                {
                    // Straight-line position on the ground plane at the elapsed time.
                    var newPosition = projectile.StartPosition + projectile.FlightDirection * projectile.ProjectileSpeed * currentFlyTime;
                    if (projectile.BallisticTrajectory)
                    {
                        // flyStage runs from 0 at launch to 1 at full range, and the height is a
                        // parabola peaking at half the range; with FlyDistance 10 the midpoint is
                        // 0.5 × 0.5 × 10 × 2 = 5 units high.
                        float flyStage = projectile.ProjectileSpeed * currentFlyTime / projectile.ProjectileFlyDistance;
                        float fHeight = flyStage * (1 - flyStage) * projectile.ProjectileFlyDistance * 2;
                        newPosition.y += fHeight;
                    }

                    // The ray starts 1 unit behind the last position and runs 1 + speed ×
                    // deltaTime, e.g. 2 units at speed 20 and 0.05 s, which overlaps the previous
                    // frame's segment.
                    var startPoint = projectile.CurrentPosition;
                    var normalizedDirection = (newPosition - startPoint).normalized;

                    var hittedObjects = Physics.RaycastAll(startPoint - normalizedDirection * 1, normalizedDirection, 1 + projectile.ProjectileSpeed * deltaTime, (int)projectile.HitMask);
                    // RaycastAll gives its hits in no set order; nearest first, a shot stops at
                    // the first thing it meets.
                    Array.Sort(hittedObjects, (a, b) => a.distance.CompareTo(b.distance));
                    // Set by a non-piercing hit or by an obstacle, and later by exceeding the
                    // range.
                    bool destroyProjectile = false;
                    for (int j = 0; j < hittedObjects.Length; j++)
                    {
                        var hit = hittedObjects[j];
                        var gameObj = hit.collider.gameObject;

                        // Piercing projectiles skip objects already in their set and continue past
                        // the rest; any other projectile ends after this nearest hit.
                        if (projectile.IsPiercingProjectile)
                        {
                            if (projectile.HittedGameObjects.ContainsKey(gameObj))
                                continue;
                            projectile.HittedGameObjects.Add(gameObj, null);
                        }
                        else
                        {
                            destroyProjectile = true;
                        }

                        var hitLayer = gameObj.layer;

                        HitParticleTypes? hitParticleType = null;

                        if (hitLayer == (int)LayerNames.Enemy)
                        {
                            // Every enemy hit is reported, whether or not it carries an
                            // EnemyController; that controller only chooses the effect type.
                            onEnemyHitted(hit, projectile.Damage, 1.0f);

                            if (!hitParticleType.HasValue)
                            {
                                var enemyController = hit.transform.root.GetComponent<EnemyController>();
                                if (enemyController)
                                {
                                    hitParticleType = enemyController.EnemyHitType;
                                }
                            }

                        }

                        if (hitLayer == (int)LayerNames.Player)
                        {
                            var player = hit.transform.root.GetComponent<PlayerController>();
                            if (player)
                            {
                                // Only the local player, not a remote copy, receives damage, but
                                // the hit effect is shown for every player.
                                if (!player.RemoteMode)
                                {
                                    onPlayerHitted(hit, projectile.Damage, 1.0f);
                                }

                                if (!hitParticleType.HasValue)
                                {
                                    hitParticleType = HitParticleTypes.PlayerSharedPrefab;
                                }

                            }
                        }

                        // Layers are exclusive, so an obstacle hit always reaches this point with
                        // no type chosen, which ends even a piercing projectile.
                        if (hitLayer == (int)LayerNames.Obstacle)
                        {
                            if (!hitParticleType.HasValue)
                            {
                                hitParticleType = gameSettings.ObstacleHitType;
                                destroyProjectile = true;
                            }
                        }

                        // Covers layers without a branch of their own and enemies without an
                        // EnemyController.
                        if (!hitParticleType.HasValue)
                        {
                            hitParticleType = gameSettings.FallbackHitType;
                        }

                        // Every counted hit spawns the typed effect, plus poison and fire effects
                        // when the damage profile has those parts.
                        MakeProjectileHitEffect(hit.point, hit.normal, hitParticleType.Value);
                        MakeProjectileHitEffectPoison(hit.point, hit.normal, projectile.Damage.PoisonAttack > 0);
                        MakeProjectileHitEffectFire(hit.point, hit.normal, projectile.Damage.FireAttack > 0);

                        if (destroyProjectile)
                            break;
                    }

                    // A null transform here means this is the projectile's first active frame, so
                    // the fired event is raised once per series.
                    if (projectile.ProjectileTransform == null && projectile.IsFirstProjectileInSerie)
                    {
                        if (projectile.Source == ProjectileSource.Enemy && projectile.SourceEnemyType.HasValue)
                        {
                            Data.TriggerEvent.EnemyFired(projectile.SourceEnemyType.Value, projectile.StartPosition);
                        }
                        if (projectile.Source == ProjectileSource.Player && projectile.SourceWeaponID.HasValue)
                        {
                            // Sums all six damage parts and reports the total as unsigned.
                            var damage = projectile.Damage.BasicAttack + projectile.Damage.ColdAttack + projectile.Damage.FireAttack
                                + projectile.Damage.LightningAttack + projectile.Damage.PhysicsAttack + projectile.Damage.PoisonAttack;
                            Data.TriggerEvent.CharacterFired(projectile.SourceWeaponID.Value,
                                (uint)damage,
                                projectile.StartPosition);
                        }
                    }

                    // Range is measured along the straight path, so speed 20 and range 10 end the
                    // flight after 0.5 seconds, even for ballistic shots.
                    if (!destroyProjectile)
                        if (currentFlyTime * projectile.ProjectileSpeed > projectile.ProjectileFlyDistance)
                            destroyProjectile = true;

                    if (destroyProjectile)
                    {
                        if (projectile.ProjectileTransform)
                        {
                            GameObject.Destroy(projectile.ProjectileTransform.gameObject);
                        }
                        // The explosion is centred where this frame's computed position lies, and
                        // the seed is taken from the low eight bits of the ID.
                        if (projectile.ProjectileExplosion != null && !explodingProjectilesExplodes.ContainsKey(projectile.ProjectileID))
                        {
                            onProjectileExploded(new BombSpawn()
                            {
                                IsProjectileExplosion = true,
                                ParentProjectileID = projectile.ProjectileID,
                                Seed = (byte)(projectile.ProjectileID & 0xFF),
                                Source = projectile.Source,
                                BombSettings = projectile.ProjectileExplosion,
                                SpawnPointX = newPosition.x,
                                SpawnPointZ = newPosition.z,
                            });
                        }
                        // Stepping the index back keeps the loop from skipping the entry that
                        // moves into this slot.
                        flyingProjectiles.RemoveAt(i);
                        i--;

                        if (projectile.SourceWeaponID.HasValue)
                        {
                            Data.TriggerEvent.ProjectileDead(projectile.SourceWeaponID.Value, newPosition);
                        }
                    }
                    else
                    {
                        // On the first active frame the visual is created at the start point, and
                        // the position it moves to begins on the next frame.
                        if (projectile.ProjectileTransform == null)
                        {
                            projectile.ProjectileTransform = GameObject.Instantiate(projectile.ProjectilePrefab, projectile.StartPosition, Quaternion.LookRotation(projectile.FlightDirection)) as Transform;
                        }
                        else
                        {
                            projectile.CurrentPosition = newPosition;
                            projectile.ProjectileTransform.position = newPosition;
                        }
                    }
                }
            }

            // Expired hit effects are destroyed in order of position in the list, again stepping
            // the index back after each removal.
            for (int i = 0; i < existingHitEffects.Count; i++)
            {
                if (existingHitEffects[i].DestroyTime <= sessionTime)
                {
                    GameObject.Destroy(existingHitEffects[i].HitEffectTransform.gameObject);
                    existingHitEffects.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Hit effects live three seconds of session time before Update destroys them.
        /// </summary>
        private void MakeProjectileHitEffectPoison(Vector3 position, Vector3 normal, bool poison)
        {
            if (poison)
            {
                existingHitEffects.Add(new HitEffect()
                {
                    DestroyTime = sessionTime + 3f,
                    HitEffectTransform = GameObject.Instantiate(projectileHitPrefabPoison, position, Quaternion.LookRotation(normal)) as Transform
                });
            }
        }

        private void MakeProjectileHitEffectFire(Vector3 position, Vector3 normal, bool fire)
        {
            if (fire)
            {
                existingHitEffects.Add(new HitEffect()
                {
                    DestroyTime = sessionTime + 3f,
                    HitEffectTransform = GameObject.Instantiate(projectileHitPrefabFire, position, Quaternion.LookRotation(normal)) as Transform
                });
            }
        }

        /// <summary>
        /// The hit type goes through the resolver, which throws if no prefab is configured for it.
        /// </summary>
        private void MakeProjectileHitEffect(Vector3 position, Vector3 normal, HitParticleTypes hitType)
        {
            existingHitEffects.Add(new HitEffect()
            {
                DestroyTime = sessionTime + 3f,
                HitEffectTransform = GameObject.Instantiate(projectileHitPrefabResolver(hitType), position, Quaternion.LookRotation(normal)) as Transform
            });
        }
    }
}
