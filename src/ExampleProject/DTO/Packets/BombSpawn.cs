/*
 * Carries a bomb spawn as a packet. GetAsStream writes the fields to a RawStream and returns its
 * bytes, and FillFromStream reads them back in the same order into this instance and returns it.
 * The layout is the bomb settings, the source byte, two position floats and the seed byte, then
 * two flags with the parent projectile id between them, and finally an optional character byte.
 */
using System;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;

namespace ExampleProject.DTO.Packets
{
    internal class BombSpawn: iPacket
    {
        internal BombSettings BombSettings;
        internal ProjectilesController.ProjectileSource Source;
        internal float SpawnPointX;
        internal float SpawnPointZ;
        internal Byte Seed;
        internal bool IsProjectileExplosion;
        internal int ParentProjectileID;
        internal bool IsCharacterBombCaruselExplosion;
        /// <summary>
        /// Holds a value only when IsCharacterBombCaruselExplosion is true; otherwise reading
        /// leaves it unchanged, which is null on a new instance.
        /// </summary>
        internal CharacterTypes? BombCaruselCharacterType;

        #region iPacket implementation
        public iPacket FillFromStream(byte[] byteStream)
        {
            RawStream stream=new RawStream((UInt32)byteStream.Length, byteStream);
            BombSettings = stream.ReadBombSettings();
            Source = (ProjectilesController.ProjectileSource)stream.ReadByte();
            SpawnPointX = stream.ReadSingle();
            SpawnPointZ = stream.ReadSingle();
            Seed = stream.ReadByte();
            IsProjectileExplosion = stream.ReadBoolean();
            ParentProjectileID = stream.ReadInt32();
            IsCharacterBombCaruselExplosion = stream.ReadBoolean();
            // The character byte is present only when the flag before it was written as true.
            if (IsCharacterBombCaruselExplosion)
            {
                BombCaruselCharacterType = (CharacterTypes)stream.ReadByte();
            }
            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream=new RawStream(16);
            stream.WriteBombSettings(BombSettings);
            stream.WriteByte((Byte)Source);
            stream.WriteSingle(SpawnPointX);
            stream.WriteSingle(SpawnPointZ);
            stream.WriteByte(Seed);
            stream.WriteBoolean(IsProjectileExplosion);
            stream.WriteInt32(ParentProjectileID);
            stream.WriteBoolean(IsCharacterBombCaruselExplosion);
            // Value throws if the flag is true but no character type was set.
            if (IsCharacterBombCaruselExplosion)
            {
                stream.WriteByte((Byte)BombCaruselCharacterType.Value);
            }
            return stream.GetRawContent();
        }
        #endregion
    }
}
