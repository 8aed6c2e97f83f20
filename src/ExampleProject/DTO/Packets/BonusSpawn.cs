/*
 * Serializes a bonus spawn as a packet: the id, the spawn time, the X and Z position, then the
 * bonus type as one byte. GetAsStream writes these fields in that order, and FillFromStream reads
 * them back in the same order into this instance.
 */
using System;
using ExampleProject.EnumsLocalized;
using ExampleProject.Enums;
using ExampleProject.Misc;


namespace ExampleProject.DTO.Packets
{
    internal class BonusSpawn:iPacket
    {
        internal UInt32 BonusID;
        internal float SpawnTime;
        internal float SpawnPositionX;
        internal float SpawnPositionZ;
        internal BonusTypes BonusType;

        #region iPacket implementation
        public iPacket FillFromStream(byte[] byteStream)
        {
            RawStream stream=new RawStream((UInt32)byteStream.Length, byteStream);
            BonusID = stream.ReadUInt32();
            SpawnTime = stream.ReadSingle();
            SpawnPositionX = stream.ReadSingle();
            SpawnPositionZ = stream.ReadSingle();    
            // The enum travels as a single byte, so only values 0 to 255 survive the round trip.
            BonusType = (BonusTypes)stream.ReadByte();

            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream=new RawStream(16);
            stream.WriteUInt32(BonusID);
            stream.WriteSingle(SpawnTime);
            stream.WriteSingle(SpawnPositionX);
            stream.WriteSingle(SpawnPositionZ);
            stream.WriteByte((Byte)BonusType);

            return stream.GetRawContent();
        }
        #endregion
    }
}
