/*
 * Describes a weapon: its prefab, projectile prefab, identifiers, localized name, bonus activator,
 * images, player animation name, projectile behaviour flags and an array of per-level stats.
 */
using System;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;

namespace ExampleProject.DTO
{
    [Serializable]
    public class WeaponInfo
    {
        public GunControl WeaponPrefab;
        public NetworkPrefabsList ProjectilePrefab;
        public WeaponIDs WeaponID;
        public WeaponNames LocalizedName;
        public BonusTypes BonusActivator;
        public ImageIDs WeaponImage;
        public ImageIDs BulletImage;
        public string PlayerAniationName;
        public bool PiercingProjectile;
        public bool BallisticTrajectory;
        public WeaponStats[] UpgradeLevels;
    }
}
