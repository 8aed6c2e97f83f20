/*
 * Serializes a set of enemy states keyed by enemy number, led by an IsAnswer flag. After a UInt16
 * count, each entry is written as its key, X, Z and lives. FillFromStream rebuilds a new
 * dictionary from that count, and EnemyState holds the value for each entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExampleProject.Misc;

namespace ExampleProject.DTO.Packets
{
    internal class EnemyState
    {
        internal float positionX;
        internal float positionZ;
        internal int lives;
    }

    internal class EnemyStateList : iPacket
    {
        internal bool IsAnswer;
        internal Dictionary<UInt32, EnemyState> list;

        #region iPacket implementation
        public iPacket FillFromStream(Byte[] byteStream)
        {
            RawStream stream = new RawStream((UInt32)byteStream.Length, byteStream);
            IsAnswer = stream.ReadBoolean();
            var count = (int)stream.ReadUInt16();
            list = new Dictionary<UInt32, EnemyState>();
            for (int i = 0; i < count ; i++)
            {
                // The key argument is evaluated before the initializer, and the initializer
                // assigns in the order written, so the reads match key, X, Z, lives. A repeated
                // key in the stream makes Add throw.
                list.Add(
                    stream.ReadUInt32(),
                    new EnemyState()
                    {
                        positionX = stream.ReadSingle(),
                        positionZ = stream.ReadSingle(),
                        lives = stream.ReadInt32()

                    }
                    );
            }
        

            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream = new RawStream(16);
            stream.WriteBoolean(IsAnswer);
            stream.WriteUInt16((ushort)list.Count);
            foreach (var item in list)
            {
                stream.WriteUInt32(item.Key);
                stream.WriteSingle(item.Value.positionX);
                stream.WriteSingle(item.Value.positionZ);
                stream.WriteInt32(item.Value.lives);
            }

            return stream.GetRawContent();
        }
        #endregion
    }

}
