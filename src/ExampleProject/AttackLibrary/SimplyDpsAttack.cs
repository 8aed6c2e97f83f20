/*
 * Deals fixed damage on a timer. After a target is captured, deltaTime builds up on each call.
 * Once the total exceeds AttackTimeout, the attack releases focus and returns a single damage
 * profile; every other call returns null.
 */
using ExampleProject.DTO;
using ExampleProject.Enums;
using System;
using UnityEngine;

namespace ExampleProject.AttackLibrary
{
    public class SimplyDpsAttack : EnemyAttackController
    {
        public byte damagePerTime;

        public float AttackTimeout;

        float capturedTime;
        internal override DamageProfile Attack(Vector3 goal, float sessionTime, float deltaTime)
        {
            if (!GoalCaptured)
            {
                GoalCapture(true);
                capturedTime = 0;
            }

            capturedTime += deltaTime;

                // LostFocus clears the capture, so the next call starts a new countdown and damage
                // lands once per period. For example, a timeout of 1 with 0.25-second frames hits
                // on every fifth call.
                if (capturedTime > AttackTimeout)
                {
                    LostFocus();
                    return new DamageProfile { BasicAttack = this.damagePerTime };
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
