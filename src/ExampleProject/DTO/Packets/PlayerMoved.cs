/*
 * Serializes a player move as a packet: the player id, the new X and Z position, and a time stamp.
 * GetAsStream writes the four fields, and FillFromStream reads them back in the same order into
 * this instance.
 */
using System;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;
using ExampleProject.Enums;
using UnityEngine;

namespace ExampleProject.DTO.Packets
{
    internal class PlayerMoved : iPacket
    {
        public int PlayerID;
        public float NewPositionX;
        public float NewPositionZ;
        /// <summary>
        /// It is sent as a float, like the other times in these packets, and is copied through
        /// unchanged.
        /// </summary>
        public float TimeStamp;

        #region iPacket implementation
        public iPacket FillFromStream(Byte[] byteStream)
        {
            RawStream stream = new RawStream((UInt32)byteStream.Length, byteStream);
            PlayerID = stream.ReadInt32();
            NewPositionX = stream.ReadSingle();
            NewPositionZ = stream.ReadSingle();
            TimeStamp=stream.ReadSingle();      
            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream = new RawStream(16);
            stream.WriteInt32(PlayerID);
            stream.WriteSingle(NewPositionX);
            stream.WriteSingle(NewPositionZ);
            stream.WriteSingle(TimeStamp);
            return stream.GetRawContent();
        }
        #endregion
    }
}
