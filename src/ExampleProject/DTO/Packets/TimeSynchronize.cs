/*
 * Serializes a time synchronization message as a packet: the SynchroznierID as an Int32, the
 * IsAnswer flag, and the current time as a float. GetAsStream writes them in that order, and
 * FillFromStream reads them back into this instance.
 */
using System;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;


namespace ExampleProject.DTO.Packets
{
    internal class TimeSynchronize:iPacket
    {
        internal int SynchroznierID;
        internal bool IsAnswer;
        internal float CurrentTime;

        #region iPacket implementation
        public iPacket FillFromStream(byte[] byteStream)
        {
            RawStream stream=new RawStream((UInt32)byteStream.Length, byteStream);
            this.SynchroznierID=stream.ReadInt32();
            this.IsAnswer=stream.ReadBoolean();
            this.CurrentTime=stream.ReadSingle();
            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream=new RawStream(16);
            stream.WriteInt32(SynchroznierID);
            stream.WriteBoolean(IsAnswer);
            stream.WriteSingle(CurrentTime);
            return stream.GetRawContent();
        }
        #endregion
    }
}
