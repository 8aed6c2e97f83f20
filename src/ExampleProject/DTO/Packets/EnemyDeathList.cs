/*
 * Serializes a list of enemy numbers as a packet, with an IsAnswer flag first. The list is sent as
 * a UInt16 count followed by one UInt32 per entry, and FillFromStream sizes the array from that
 * count before reading the entries.
 */
using System;
using ExampleProject.Misc;


namespace ExampleProject.DTO.Packets
{
    internal class EnemyDeathList:iPacket
    {
        internal bool IsAnswer;
        internal UInt32[] deadlist;

        #region iPacket implementation
        public iPacket FillFromStream(byte[] byteStream)
        {
            RawStream stream=new RawStream((UInt32)byteStream.Length, byteStream);
            IsAnswer =stream.ReadBoolean();
            deadlist = new UInt32[stream.ReadUInt16()];
            for (int i = 0; i < deadlist.Length; i++)
            {
                deadlist[i]=stream.ReadUInt32();
            }
           
            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream=new RawStream(16);
            stream.WriteBoolean(IsAnswer);
            // An empty array writes a count of 0 and reads back as an empty array, not null.
            stream.WriteUInt16((UInt16)deadlist.Length); 
            for (int i = 0; i < deadlist.Length; i++)
            {
               stream.WriteUInt32(deadlist[i]);
            }
            
            return stream.GetRawContent();
        }
        #endregion
    }
}
