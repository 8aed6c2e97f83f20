/*
 * Simulates the local player's movement, shooting, regeneration and bomb timing on a session clock
 * and reports the results through assigned callbacks. Each frame the caller runs UpdateSessionTime
 * to advance the virtual position, timers and aim point, while the HandleInputs methods turn input
 * into a move target and into fire packets stamped with scheduled times. SetCurrentWeapon must run
 * before firing. The callbacks and AimingCamera must be assigned, because they are used without
 * null checks. GetMovePacket snapshots the virtual position together with the session time.
 */
using System;
using System.Linq;
using EasyStartPack.Extensions;
using ExampleProject.Data;
using ExampleProject.DTO;
using ExampleProject.DTO.Packets;
using ExampleProject.Enums;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ExampleProject.EntityControllers
{
    public class PlayerInputController
    {
        internal PlayerInputController(Vector3 initPosition)
        {
            // Height is dropped, because the simulation works on the ground plane.
            virtualPosition = initPosition;
            virtualPosition.y = 0;
        }

        internal Action OnTriggerEventMove { private get; set; }
        internal Action OnTriggerEventIdle { private get; set; }
        internal Action<int> OnHealthRegenerationEvent { private get; set; }
        internal Action<BombSettings> OnBombSpawnTime { private get; set; }
        internal Action<float?> OnReloadingProgressChanged { private get; set; }
        internal Action<uint> OnBulletsCountChanged { private get; set; }
        internal Action<ProjectileStart> OnFire { private get; set; }
        internal Action<float> OnPlayerRotatedAroundAIM { private get; set; }
        internal Action<Vector3> OnAimTargetChanged { private get; set; }
        internal Camera AimingCamera { private get; set; }

        internal GameSettings GameSettings { private get; set; }
        internal Vector3 LocalProjectileSpawnPointOffset { private get; set; }

        internal float PlayerMoveSpeed { private get; set; }
        internal float Multiplier_BulletsSpeed { private get; set; }
        internal float Multiplier_FireRate { private get; set; }
        internal float Multiplier_ReloadTime { private get; set; }
        internal float Multiplier_FireAccuracy { private get; set; }
        internal float Multiplier_MagazineSize { private get; set; }
        internal int HealthRegenerationPerSecond { private get; set; }
        internal float BombCaruselCooldownTime { private get; set; }
        internal BombSettings BombCaruselSettings { private get; set; }
        internal float PoisonAttack { private get; set; }
        internal float FireAttack { private get; set; }

        internal bool GhostMode { get; private set; }

        internal void SetGhostMode(bool ghostEnabled)
        {
            GhostMode = ghostEnabled;
        }


        float sessionTime;

        /// <summary>
        /// Point the player walks toward; it is null while there is no move input.
        /// </summary>
        Vector3? playerObjectTarget;


        float nextRunOrIdleEventSendTime;
        float nextHealthRegenerationTime;
        float nextBombCaruselSpawnTime;
        float nextFireReadyTime;

        int bulletsInMagazine;
        bool isReloading;
        WeaponInfo currentWeaponInfo;
        WeaponStats currentWeaponStats;
        Vector3 aimTarget;
        Vector3 virtualPosition;

        internal void UpdateSessionTime(float sessionTime, float deltaTime)
        {
            this.sessionTime = sessionTime;

            //player
            if (playerObjectTarget != null)
            {
                // Steps toward the target by at most PlayerMoveSpeed·deltaTime, reports the signed
                // angle between the aim direction seen from the old position and from the new one,
                // and then snaps the new position onto the nearest navmesh point.
                Vector3 newMove = Vector3.MoveTowards(virtualPosition, playerObjectTarget.Value, deltaTime * PlayerMoveSpeed);

                var aimDir = aimTarget - virtualPosition;
                var moveDir = aimTarget - newMove;
                var angle = -(Mathf.Atan2(moveDir.z, moveDir.x) - Mathf.Atan2(aimDir.z, aimDir.x)) * Mathf.Rad2Deg;

                OnPlayerRotatedAroundAIM(angle);
                virtualPosition = NavMeshHelpers.GetClosestNavMeshPoint(newMove);
            }        

            //regen
            if (sessionTime >= nextHealthRegenerationTime && !GhostMode)
            {
                // Catches up on missed seconds: being 2.3 seconds past the due time gives count 3,
                // so three ticks of regeneration are sent at once and the next due time moves
                // forward by 3.
                var count = Mathf.FloorToInt(1 + sessionTime - nextHealthRegenerationTime);
                if (count > 0)
                {
                    OnHealthRegenerationEvent(HealthRegenerationPerSecond * count);
                    nextHealthRegenerationTime += count;
                }

            }

            // A cooldown of zero or less disables the bomb timer.
            if (BombCaruselCooldownTime > 0 && sessionTime >= nextBombCaruselSpawnTime)
            {
                OnBombSpawnTime(BombCaruselSettings);
                nextBombCaruselSpawnTime += BombCaruselCooldownTime;
                // After a long gap, the next spawn is pushed to at least half a cooldown ahead, so
                // missed spawns do not fire in a burst. For example, with cooldown 10, due at 5
                // and now 30, the next time becomes 15 and is then raised to 35.
                if (nextBombCaruselSpawnTime - sessionTime < 0.5f * BombCaruselCooldownTime)
                    nextBombCaruselSpawnTime = sessionTime + 0.5f * BombCaruselCooldownTime;
            }
                

            if (isReloading)
            {
                // Progress is the elapsed share of the scaled reload time, clamped to the range 0
                // to 1.
                OnReloadingProgressChanged(Mathf.Clamp01(1 - (nextFireReadyTime - sessionTime) / (currentWeaponStats.ReloadTime * Multiplier_ReloadTime)));
            }

            //aim
            var cameraPosition = AimingCamera.transform.position;
            // Casts a ray through the screen centre. A ray more than 80 degrees from straight down
            // is tilted back to 80, so it still meets the ground at a finite distance.
            var dir = AimingCamera.ScreenPointToRay(new Vector2(Screen.width / 2f, Screen.height / 2f)).direction;

            var angle2 = Vector3.Angle(Vector3.down, dir);
            if (angle2 > 80)
                dir = Quaternion.AngleAxis(angle2 - 80, Vector3.Cross(dir, Vector3.down)) * dir;

            // Intersects the ray with the plane y = 0: the camera height divided by the ray's
            // vertical component gives the ray length.
            aimTarget = cameraPosition - dir * (cameraPosition.y / dir.y);
            OnAimTargetChanged(aimTarget);
        }

        internal void SetCurrentWeapon(WeaponIDs weaponID, byte weaponLevel)
        {
            currentWeaponInfo = Array.Find(GameSettings.Weapons, x => x.WeaponID == weaponID);
            // Levels count from 1, so level 1 reads the first upgrade entry. A non-positive
            // magazine multiplier counts as 1, and firing is allowed immediately.
            currentWeaponStats = currentWeaponInfo.UpgradeLevels[weaponLevel - 1];

            bulletsInMagazine = (int)(currentWeaponStats.ShotsPerMagazine * (Multiplier_MagazineSize > 0 ? Multiplier_MagazineSize : 1));
            nextFireReadyTime = sessionTime;

            OnBulletsCountChanged((uint)bulletsInMagazine);
        }

        internal void Reset()
        {
            sessionTime = 0;

            nextRunOrIdleEventSendTime = 0;
            nextHealthRegenerationTime = 0;
            nextBombCaruselSpawnTime = 0;
            nextFireReadyTime = 0;

            isReloading = false;
        }


        DamageProfile RecalcDamageProfile()
        {
            // Adds the player's fire and poison bonuses onto the weapon's values and casts the
            // sums to byte; without bonuses the weapon profile is returned unchanged.
            if (PoisonAttack > 0 || FireAttack > 0)
                return new DamageProfile
                {
                    BasicAttack = currentWeaponStats.Damage.BasicAttack,
                    PhysicsAttack = currentWeaponStats.Damage.PhysicsAttack,
                    FireAttack = (byte)(currentWeaponStats.Damage.FireAttack + FireAttack),
                    ColdAttack = currentWeaponStats.Damage.ColdAttack,
                    PoisonAttack = (byte)(currentWeaponStats.Damage.PoisonAttack + PoisonAttack),
                    LightningAttack = currentWeaponStats.Damage.LightningAttack
                };
            else return currentWeaponStats.Damage;
        }

        internal void HandleInputs_Fire(bool fireCommand, int myID)
        {
            //player control
            if (fireCommand)
            {
                // Fires every shot whose scheduled time has arrived, so a frame that spans several
                // cooldowns emits several packets, each stamped with its own start time.
                while (sessionTime >= nextFireReadyTime)
                {				
                    var firePoint = virtualPosition + Quaternion.LookRotation(aimTarget - virtualPosition) * LocalProjectileSpawnPointOffset;

                    var angles = new short[currentWeaponStats.ProjectilesPerShot];
                    // Spread widens as accuracy drops: accuracy 10 with multiplier 1 gives a
                    // variance of 9.
                    var variance = 90f / (currentWeaponStats.Accuracy * Multiplier_FireAccuracy);
                    for (int i = 0; i < currentWeaponStats.ProjectilesPerShot; i++)
                        angles[i] = (aimTarget - virtualPosition).AsShortAngleAroundY(variance);
                        

                    OnFire(new ProjectileStart
                    {
                        ProjectileID = UnityEngine.Random.Range(int.MinValue, int.MaxValue),
                            DamageProfile = RecalcDamageProfile(),
                            FlyDistance = (byte)Mathf.Clamp(currentWeaponInfo.BallisticTrajectory ? (aimTarget - virtualPosition).magnitude : currentWeaponStats.FireRange, 0, 255),
                            IsPiercingProjectile = currentWeaponInfo.PiercingProjectile,
                            BallisticTrajectory = currentWeaponInfo.BallisticTrajectory,
                            Speed = currentWeaponStats.ProjectileSpeed,
                            LaunchPoint = firePoint,
                            ProjectilePrefab = currentWeaponInfo.ProjectilePrefab,
                            StartFlightTime = nextFireReadyTime,
                            LaunchAngles = angles,
                            SourcePlayerID = myID,
                            SourceWeaponID = currentWeaponInfo.WeaponID,
                            PlayerFireAnimation = currentWeaponInfo.PlayerAniationName,
                            ExplodingProjectileDetails = currentWeaponStats.ExplodingProjectile ? currentWeaponStats.ExplodingProjectileDetails : null
                    });

                    // do ammo / reloading if needed (magazine size can be 0)
                    if (currentWeaponStats.ShotsPerMagazine > 0)
                    {
                        bulletsInMagazine--;
                        OnBulletsCountChanged((uint)bulletsInMagazine);

                    }
                    // When the magazine empties, it is refilled at once and the reload time is
                    // added to the schedule, so the next shot waits for the reload. A magazine
                    // size of 0 skips ammo counting entirely.
                    if (currentWeaponStats.ShotsPerMagazine > 0 && bulletsInMagazine <= 0)
                    {
                        bulletsInMagazine = (int)(currentWeaponStats.ShotsPerMagazine * (Multiplier_MagazineSize > 0 ? Multiplier_MagazineSize : 1));
                        OnBulletsCountChanged((uint)bulletsInMagazine);

                        isReloading = true;
                        OnReloadingProgressChanged(0.0f);
                        nextFireReadyTime += currentWeaponStats.ReloadTime * Multiplier_ReloadTime;
                        TriggerEvent.CharacterReload(currentWeaponInfo.WeaponID, firePoint);
                    }
                    else
                    {
                        // A normal shot adds the cooldown divided by the fire-rate multiplier and
                        // clears the reload state left from the previous magazine.
                        nextFireReadyTime += currentWeaponStats.CooldownTime / Multiplier_FireRate;
                        if (isReloading)
                        {
                            isReloading = false;
                            OnReloadingProgressChanged(null);
                        }
                            
                    }
                }
            }
            else
            {
                // While the player is not firing, the schedule is held at the current time, so
                // releasing the trigger banks no shots; a pending reload or cooldown still runs
                // out.
                nextFireReadyTime = Mathf.Max(nextFireReadyTime, sessionTime);                       
            }
        }

        internal void HandleInputs_Move(Vector3? manualMoveDirection)
        {
            //player control
            bool moveCommand = (manualMoveDirection != null && manualMoveDirection.Value.sqrMagnitude > .01f);

            // Releasing input clears the target, so the player stops.
            playerObjectTarget = moveCommand ? virtualPosition + manualMoveDirection.Value : (Vector3?)null;

            // Run or idle events are sent at random intervals between the configured bounds, not
            // every frame.
            if (nextRunOrIdleEventSendTime <= sessionTime)
            {
                if (moveCommand)
                    OnTriggerEventMove();
                else
                    OnTriggerEventIdle();

                nextRunOrIdleEventSendTime = sessionTime +
                    Random.Range(GameSettings.MinTimeIntervalPlayerIdleOrRunEventSent, GameSettings.MaxTimeIntervalPlayerIdleOrRunEventSent);
            }
        }


        internal PlayerMoved GetMovePacket(int playerNetworkID)
        {
            return new PlayerMoved
            {
                PlayerID = playerNetworkID,
                    NewPositionX = virtualPosition.x,
                    NewPositionZ = virtualPosition.z,
                    TimeStamp = sessionTime
            };
        }
    }
}
