/*
 * Serializes a joining player as a packet: the id, the X and Z position, the IsAnswer flag and the
 * character prefab as one byte. FillFromStream reads the fields in the exact order GetAsStream
 * writes them, so both must be edited together.
 */
using System;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;
using ExampleProject.Enums;
using UnityEngine;

namespace ExampleProject.DTO.Packets
{
    internal class PlayerJoined : iPacket
    {
        public int PlayerID;
        public float PositionX;
        public float PositionZ;
        public bool IsAnswer;
        public NetworkPrefabsList CharacterPrefabID;

        #region iPacket implementation
        public iPacket FillFromStream(Byte[] byteStream)
        {
            RawStream stream = new RawStream((UInt32)byteStream.Length, byteStream);
            PlayerID = stream.ReadInt32();
            PositionX = stream.ReadSingle();
            PositionZ = stream.ReadSingle();
            IsAnswer = stream.ReadBoolean();
            // The prefab enum is carried as a single byte, so only its values 0 to 255 survive the
            // round trip.
            CharacterPrefabID=(NetworkPrefabsList) stream.ReadByte();
            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream = new RawStream(16);
            stream.WriteInt32(PlayerID);
            stream.WriteSingle(PositionX);
            stream.WriteSingle(PositionZ);
            stream.WriteBoolean(IsAnswer);
            stream.WriteByte((Byte)CharacterPrefabID);
            return stream.GetRawContent();
        }
        #endregion
    }
}
