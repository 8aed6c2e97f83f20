/*
 * Serializes a weapon change as a packet: the player id as an Int32, then the weapon id and the
 * weapon level as one byte each. Both methods use that order, and FillFromStream returns this
 * instance once it is filled.
 */
using System;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;

namespace ExampleProject.DTO.Packets
{
    internal class PlayerWeaponChanged : iPacket
    {
        public int PlayerID;
        public Enums.WeaponIDs WeaponID;
        public Byte WeaponLevel;

        #region iPacket implementation
        public iPacket FillFromStream(Byte[] byteStream)
        {
            RawStream stream = new RawStream((UInt32)byteStream.Length, byteStream);
            PlayerID = stream.ReadInt32();
            // The weapon id travels as one byte, so its enum values must fit in 0 to 255.
            WeaponID=(Enums.WeaponIDs)stream.ReadByte();
            WeaponLevel =stream.ReadByte();
            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream = new RawStream(16);
            stream.WriteInt32(PlayerID);
            stream.WriteByte((Byte)WeaponID);
            stream.WriteByte(WeaponLevel);
            return stream.GetRawContent();
        }
        #endregion
    }
}
