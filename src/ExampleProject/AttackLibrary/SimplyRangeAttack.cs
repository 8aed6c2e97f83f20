/*
 * Fires a projectile on a timer. Tune must run first to store the fire callback and the damage
 * profile. Attack then counts deltaTime and, once AttackTimeout is exceeded, hands one ray, the
 * session time, the profile and the prefab to that callback. Attack always returns null, so damage
 * travels only with the projectile.
 */
using ExampleProject.DTO;
using ExampleProject.DTO.Packets;
using ExampleProject.EnumsLocalized;
using ExampleProject.Enums;
using System;
using UnityEngine;

namespace ExampleProject.AttackLibrary
{
    public class SimplyRangeAttack : EnemyAttackController
    {
        public float AttackTimeout;

        float capturedTime;

        DamageProfile projctProfile;
        public NetworkPrefabsList ProjectilePrefabName;

        internal override DamageProfile Attack(Vector3 goal, float sessionTime, float deltaTime)
        {
            if (!GoalCaptured)
            {
                GoalCapture(true);
                capturedTime = 0;
            }

            capturedTime += deltaTime;

            // An unset prefab (enum value 0) falls back to the yellow projectile.
            if (ProjectilePrefabName == 0)
                ProjectilePrefabName = NetworkPrefabsList.Projectile01Yellow;

                if (capturedTime > AttackTimeout)
                {
                    LostFocus();
                    // The origin is raised one unit, but the direction comes from the unraised
                    // position. An enemy at (0,0,0) aiming at (3,0,4) gets origin (0,1,0) and a
                    // normalized direction of (0.6,0,0.8).
                    var rays = new Ray[] { new Ray(base.transform.position + Vector3.up, goal - base.transform.position) };
                    onFire(sessionTime, rays, projctProfile, ProjectilePrefabName);
                    return null;
                }
                return null;
            
        }

        internal override void LostFocus()
        {
            GoalCapture(false);
        }

        internal override void Tune(GameSettings setting, Action<float, Ray[], DamageProfile, NetworkPrefabsList> onFire = null, DamageProfile profile = null)
        {
            this.onFire = onFire;
            projctProfile = profile;
        }
    }
}
