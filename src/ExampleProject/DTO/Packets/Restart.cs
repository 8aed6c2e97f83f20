/*
 * Represents a restart as a packet with no payload: GetAsStream returns the content of an empty
 * RawStream, and FillFromStream reads nothing from the bytes it gets.
 */
using System;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;

namespace ExampleProject.DTO.Packets
{
    internal class Restart : iPacket
    {
        #region iPacket implementation
        public iPacket FillFromStream(Byte[] byteStream)
        {
            RawStream stream = new RawStream((UInt32)byteStream.Length, byteStream);
            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream = new RawStream(16);
            return stream.GetRawContent();
        }
        #endregion
    }
}
