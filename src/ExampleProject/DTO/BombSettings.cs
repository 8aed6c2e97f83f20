/*
 * Holds one bomb as a single flat record and turns it, on each call, into one of several nested
 * shapes: a wave, or a particle bomb in circle, spiral, ray or random form. The particle forms
 * share a base with prefab, count, speed, distance, piercing and damage, and each subclass adds
 * only the fields its pattern uses. The caller gets an object back and has to check its runtime
 * type to read it.
 */
using System;
using ExampleProject.Enums;

namespace ExampleProject.DTO
{
    /// <summary>
    /// A bomb as the settings file and the network carry it (flat fields). GetFormedSettings
    /// gives the form that ProjectilesController reads for the bomb's type.
    /// </summary>
    [Serializable]
    public class BombSettings
    {
        public BombTypes BombType;
        public NetworkPrefabsList ExplosionPrefab;
        public float ExplosionRadius;
        public float ExplosionDuration;
        public NetworkPrefabsList ProjectilePrefabName;
        public int ProjectilesCount;
        public float ProjectilesSpeed;
        public bool ProjectileIsPiercing;
        public DamageProfile Damage;
        public float RotationSpeed;
        public byte SpiralArmsCount;
        public byte EmissionPulsesCount;

        public class BombParticles
        {
            public NetworkPrefabsList ExplosionPrefab;
            public NetworkPrefabsList ProjectilePrefabName;
            public int ProjectilesTotal;
            public float EmissionDuration;
            public float ProjectileFlySpeed;
            public float ProjectileFlyDistance;
            public bool ProjectileIsPiercing;
            public DamageProfile ProjectileDamage;
        }

        public class BombParticlesCircle : BombParticles
        {
            public byte EmissionPulsesCount;
        }

        public class BombParticlesRandom : BombParticles
        {
        }

        public class BombParticlesSpiral : BombParticles
        {
            public byte SpiralArmsCount;
            public float RotationSpeed;
        }

        public class BombParticlesRay : BombParticles
        {
            public float RotationSpeed;
        }

        /// <summary>
        /// BombWave does not derive from BombParticles, which is why GetFormedSettings returns
        /// object rather than a common base.
        /// </summary>
        public class BombWave
        {
            public NetworkPrefabsList ExplosionPrefab;
            public float ExplosionRadius;
            public DamageProfile MaxRadiusDamage;
        }

        /// <summary>
        /// Maps the flat fields onto the form of BombType: the projectiles fly ExplosionRadius
        /// far, at ProjectilesSpeed, emitted over ExplosionDuration.
        /// </summary>
        public object GetFormedSettings()
        {
            // A Wave bomb returns here and carries only prefab, radius and damage; the projectile,
            // rotation, arm and pulse fields are not used for it.
            if (BombType == BombTypes.Wave)
                return new BombWave { ExplosionPrefab = ExplosionPrefab, ExplosionRadius = ExplosionRadius, MaxRadiusDamage = Damage };

            BombParticles formed;
            // Any BombType other than the three patterns named below, ParticlesRandom included,
            // falls to the default and becomes a BombParticlesRandom, which adds no fields.
            switch (BombType)
            {
                case BombTypes.ParticlesCircle: formed = new BombParticlesCircle { EmissionPulsesCount = EmissionPulsesCount }; break;
                case BombTypes.ParticlesSpiral: formed = new BombParticlesSpiral { SpiralArmsCount = SpiralArmsCount, RotationSpeed = RotationSpeed }; break;
                case BombTypes.ParticlesRay: formed = new BombParticlesRay { RotationSpeed = RotationSpeed }; break;
                default: formed = new BombParticlesRandom(); break;
            }
            // The shared fields are set once after the switch, so each case only fills what its
            // own subclass adds.
            formed.ExplosionPrefab = ExplosionPrefab;
            formed.ProjectilePrefabName = ProjectilePrefabName;
            formed.ProjectilesTotal = ProjectilesCount;
            formed.EmissionDuration = ExplosionDuration;
            formed.ProjectileFlySpeed = ProjectilesSpeed;
            formed.ProjectileFlyDistance = ExplosionRadius;
            formed.ProjectileIsPiercing = ProjectileIsPiercing;
            // DamageProfile is a class, so the flat record and the formed settings hold the same
            // object and a change to one shows in the other.
            formed.ProjectileDamage = Damage;
            return formed;
        }
    }
}
