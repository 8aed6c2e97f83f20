/*
 * Serializes an enemy's owner as a packet: the enemy number as a UInt32, the owner number as a
 * signed Int32, and an X and Z position. Both methods walk the fields in the same order, so the
 * reader and the writer must change together.
 */
using System;
using ExampleProject.Misc;

namespace ExampleProject.DTO.Packets
{
    internal class EnemyOwner : iPacket
    {
        internal UInt32 numberEnemy;
        internal int numberOwner;
        internal float positionX;
        internal float positionZ;

        #region iPacket implementation
        public iPacket FillFromStream(Byte[] byteStream)
        {
            RawStream stream = new RawStream((UInt32)byteStream.Length, byteStream);
            numberEnemy = stream.ReadUInt32();
            numberOwner = stream.ReadInt32();
            positionX = stream.ReadSingle();
            positionZ = stream.ReadSingle();

            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream = new RawStream(16);
            stream.WriteUInt32(numberEnemy);
            stream.WriteInt32(numberOwner);
            stream.WriteSingle(positionX);
            stream.WriteSingle(positionZ);

            return stream.GetRawContent();
        }
        #endregion
    }
}
