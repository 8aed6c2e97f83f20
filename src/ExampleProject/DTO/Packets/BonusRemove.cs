/*
 * Serializes a bonus removal as a packet: the bonus id as a UInt32, followed by the expired flag.
 * GetAsStream writes them in that order, and FillFromStream reads them back in the same order,
 * fills this instance and returns it.
 */
using System;
using ExampleProject.EnumsLocalized;
using ExampleProject.Enums;
using ExampleProject.Misc;


namespace ExampleProject.DTO.Packets
{
    internal class BonusRemove:iPacket
    {
        internal UInt32 BonusID;
        internal bool BonusExpired;

        #region iPacket implementation
        public iPacket FillFromStream(byte[] byteStream)
        {
            RawStream stream=new RawStream((UInt32)byteStream.Length, byteStream);
            BonusID = stream.ReadUInt32();
            BonusExpired = stream.ReadBoolean();
         
            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream=new RawStream(16);
            stream.WriteUInt32(BonusID);
            stream.WriteBoolean(BonusExpired);
           
            return stream.GetRawContent();
        }
        #endregion
    }
}
