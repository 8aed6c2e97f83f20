/*
 * Serializes a player revive as a packet whose only payload is the player id as an Int32.
 * GetAsStream writes it, and FillFromStream reads it back, fills this instance and returns it.
 */
using System;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;

namespace ExampleProject.DTO.Packets
{
    internal class PlayerRevived : iPacket
    {
        public int PlayerID;

        #region iPacket implementation
        public iPacket FillFromStream(Byte[] byteStream)
        {
            RawStream stream = new RawStream((UInt32)byteStream.Length, byteStream);
            PlayerID = stream.ReadInt32();
            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream = new RawStream(16);
            stream.WriteInt32(PlayerID);
            return stream.GetRawContent();
        }
        #endregion
    }
}
