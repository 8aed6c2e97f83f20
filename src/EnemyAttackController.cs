/*
 * Abstract weapon component for an enemy: subclasses implement Tune, Attack and LostFocus, may
 * report projectile launches through onFire, and change GoalCaptured only through GoalCapture.
 * Callers treat a non-null Attack result as a landed hit.
 */
#region using directives

using System;

using UnityEngine;

using ExampleProject.DTO;
using ExampleProject.Enums;

#endregion

public abstract class EnemyAttackController : MonoBehaviour
{
    public float EnemyFireRange;
    public float EnemyAttackCooldown;
    internal Action<float, Ray[], DamageProfile, NetworkPrefabsList> onFire;

    internal abstract DamageProfile Attack(Vector3 goal, float sessionTime, float deltaTime);

    internal abstract void LostFocus();

    internal abstract void Tune(GameSettings setting, Action<float, Ray[], DamageProfile, NetworkPrefabsList> onFire = null, DamageProfile profile = null);

    internal bool GoalCaptured
    {
        get;
        private set;
    }

    protected void GoalCapture(bool capture)
    {
        GoalCaptured = capture;
    }
}
