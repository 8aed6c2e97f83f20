/*
 * Serializes a projectile launch as a packet. GetAsStream first writes a fixed head: id, start
 * time, prefab, launch point, launch angles, speed, distance, two flags and the damage profile. It
 * then writes the source byte, the fields that depend on the source, and an optional bomb settings
 * block behind a flag. FillFromStream reads the same sequence and branches on the source and the
 * flag exactly as the writer does, so any change to one method needs the same change in the other.
 */
using System;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;
using UnityEngine;

namespace ExampleProject.DTO.Packets
{
    internal class ProjectileStart: iPacket
    {
        internal int ProjectileID;
        internal float StartFlightTime;
        internal NetworkPrefabsList ProjectilePrefab;
        /// <summary>
        /// This is a field of struct type, so FillFromStream can assign its x, y and z directly;
        /// through a property those assignments would not compile.
        /// </summary>
        internal Vector3 LaunchPoint;
        /// <summary>
        /// Sent as a UInt16 count followed by one Int16 per angle.
        /// </summary>
        internal short[] LaunchAngles;
        internal float Speed;
        internal Byte FlyDistance;
        internal bool IsPiercingProjectile;
        internal bool BallisticTrajectory;
        internal DamageProfile DamageProfile;
        internal ProjectilesController.ProjectileSource Source;
        internal int SourcePlayerID;
        internal WeaponIDs SourceWeaponID;
        /// <summary>
        /// Carried only when Source is Player; a null or empty value is written as an empty string.
        /// </summary>
        internal string PlayerFireAnimation;
        internal EnemyTypes SourceEnemyType;
        /// <summary>
        /// Null means no bomb settings are sent, and the writer then emits only a false flag.
        /// </summary>
        internal BombSettings ExplodingProjectileDetails;

        #region iPacket implementation
        public iPacket FillFromStream(Byte[] byteStream)
        {
            RawStream stream = new RawStream((UInt32)byteStream.Length, byteStream);
            ProjectileID = stream.ReadInt32();
            StartFlightTime = stream.ReadSingle();
            ProjectilePrefab = (NetworkPrefabsList)stream.ReadByte();
            LaunchPoint.x = stream.ReadSingle();
            LaunchPoint.y = stream.ReadSingle();
            LaunchPoint.z = stream.ReadSingle();
            LaunchAngles = new short[stream.ReadUInt16()];
            for (int i = 0; i < LaunchAngles.Length; i++)
            {
                LaunchAngles[i] = stream.ReadInt16();
            }
            Speed = stream.ReadSingle();
            FlyDistance = stream.ReadByte();
            IsPiercingProjectile = stream.ReadBoolean();
            BallisticTrajectory = stream.ReadBoolean();
            DamageProfile = stream.ReadDamageProfile();
            Source = (ProjectilesController.ProjectileSource)stream.ReadByte();
            // The reader and writer must keep the same check.
            if (Source == ProjectilesController.ProjectileSource.Player)
            {
                // For a Player source, the player id, the weapon byte and the animation text
                // follow. For Enemy, one enemy type byte follows. For any other source, neither is
                // sent, and these fields keep their current values.
                SourcePlayerID = stream.ReadInt32();
                SourceWeaponID = (WeaponIDs)stream.ReadByte();
                PlayerFireAnimation = stream.ReadText();
            } 
            if (Source == ProjectilesController.ProjectileSource.Enemy)
            {
                SourceEnemyType=(EnemyTypes) stream.ReadByte();
            }
            // A true flag is followed by the bomb settings; a false flag leaves the details null.
            ExplodingProjectileDetails = (stream.ReadBoolean()) ? stream.ReadBombSettings() : null;
            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream = new RawStream(16);
            stream.WriteInt32(ProjectileID);
            stream.WriteSingle(StartFlightTime);
            stream.WriteByte((Byte)ProjectilePrefab);
            stream.WriteSingle(LaunchPoint.x);
            stream.WriteSingle(LaunchPoint.y);
            stream.WriteSingle(LaunchPoint.z);
            stream.WriteUInt16((UInt16)LaunchAngles.Length);
            for (int i = 0; i < LaunchAngles.Length; i++)
            {
                stream.WriteInt16(LaunchAngles[i]);
            }
            stream.WriteSingle(Speed);
            stream.WriteByte(FlyDistance);
            stream.WriteBoolean(IsPiercingProjectile);
            stream.WriteBoolean(BallisticTrajectory);
            stream.WriteDamageProfile(DamageProfile);
            stream.WriteByte((Byte)this.Source);
            if (Source == ProjectilesController.ProjectileSource.Player)
            {
                stream.WriteInt32(SourcePlayerID);
                stream.WriteByte((Byte)SourceWeaponID);
                stream.WriteText(string.IsNullOrEmpty(PlayerFireAnimation)?string.Empty:PlayerFireAnimation);
            }
            if (Source == ProjectilesController.ProjectileSource.Enemy)
            {
                stream.WriteByte((Byte)SourceEnemyType);
            }

            if (ExplodingProjectileDetails == null)
            {
                stream.WriteBoolean(false);
            }
            else
            {
                stream.WriteBoolean(true);
                stream.WriteBombSettings(ExplodingProjectileDetails);
            }
            return stream.GetRawContent();
        }
        #endregion
    }
}
