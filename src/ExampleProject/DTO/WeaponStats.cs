/*
 * Holds the stats for one weapon upgrade level: projectile speed and range, accuracy, shots,
 * damage, timings, magazine size, exploding projectile settings, shop price and localized
 * description.
 */
using System;
using ExampleProject.EnumsLocalized;

namespace ExampleProject.DTO
{
    [Serializable]
    public class WeaponStats
    {
        public float ProjectileSpeed;
        public float FireRange;
        public int Accuracy;
        public int ProjectilesPerShot;
        public DamageProfile Damage;
        public float CooldownTime;
        public int ShotsPerMagazine;
        public float ReloadTime;
        public bool ExplodingProjectile;
        public BombSettings ExplodingProjectileDetails;
        public int ShopPrice;
        public WeaponDescriptions LocalizedDescription;
    }
}
