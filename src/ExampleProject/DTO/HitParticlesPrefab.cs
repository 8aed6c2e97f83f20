using System;
using ExampleProject.Enums;
using UnityEngine;

namespace ExampleProject.DTO
{
    /// <summary>
    /// The particles shown where a projectile hits something of a hit type.
    /// </summary>
    [Serializable]
    public class HitParticlesPrefab
    {
        public HitParticleTypes EnemyType;
        public Transform Prefab;
    }
}
