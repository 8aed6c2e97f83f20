/*
 * Serializes an enemy hit as a packet: the enemy number, the health points as a signed Int32, then
 * the X and Z position. GetAsStream writes the four fields, and FillFromStream reads them back in
 * the same order, fills this instance and returns it.
 */
using System;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;
using UnityEngine;

namespace ExampleProject.DTO.Packets
{
    internal class EnemyHit : iPacket
    {
        internal UInt32 number;
        /// <summary>
        /// It is signed, so negative values survive the round trip.
        /// </summary>
        internal int healthPoints;
        internal float positionX;
        internal float positionZ;

        #region iPacket implementation
        public iPacket FillFromStream(Byte[] byteStream)
        {
            RawStream stream = new RawStream((UInt32)byteStream.Length, byteStream);
            number = stream.ReadUInt32();
            healthPoints = stream.ReadInt32();
            positionX = stream.ReadSingle();
            positionZ = stream.ReadSingle();

            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream = new RawStream(16);
            stream.WriteUInt32(number);
            stream.WriteInt32(healthPoints);
            stream.WriteSingle(positionX);
            stream.WriteSingle(positionZ);

            return stream.GetRawContent();
        }
        #endregion
    }
}
