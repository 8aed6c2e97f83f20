/*
 * Serializes a player death as a packet: the player id as an Int32 and the revive time as a float.
 * GetAsStream writes them in that order, and FillFromStream reads them back into this instance and
 * returns it.
 */
using System;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;

namespace ExampleProject.DTO.Packets
{
    internal class PlayerDead : iPacket
    {
        public int PlayerID;
        public float ReviveTime;

        #region iPacket implementation
        public iPacket FillFromStream(Byte[] byteStream)
        {
            RawStream stream = new RawStream((UInt32)byteStream.Length, byteStream);
            PlayerID = stream.ReadInt32();
            ReviveTime=stream.ReadSingle();
            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream = new RawStream(16);
            stream.WriteInt32(PlayerID);
            stream.WriteSingle(ReviveTime);
            return stream.GetRawContent();
        }
        #endregion
    }
}
