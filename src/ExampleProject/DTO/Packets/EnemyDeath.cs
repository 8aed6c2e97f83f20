/*
 * Serializes an enemy death as a packet: the enemy number, then the hit position and the hit
 * normal, each as an X and Z float pair. GetAsStream and FillFromStream use the same field order,
 * so a change to one must be made to the other.
 */
using System;
using ExampleProject.Misc;


namespace ExampleProject.DTO.Packets
{
    internal class EnemyDeath:iPacket
    {
        internal UInt32 number;
        /// <summary>
        /// Only X and Z are carried; no Y component is sent for either the position or the normal.
        /// </summary>
        internal float hitPositionX;
        internal float hitPositionZ;
        internal float hitNormalPositionX;
        internal float hitNormalPositionZ;

        #region iPacket implementation
        public iPacket FillFromStream(byte[] byteStream)
        {
            RawStream stream=new RawStream((UInt32)byteStream.Length, byteStream);
            number = stream.ReadUInt32();
            hitPositionX= stream.ReadSingle();
            hitPositionZ= stream.ReadSingle();
            hitNormalPositionX= stream.ReadSingle();
            hitNormalPositionZ = stream.ReadSingle();

            return this;
        }

        public Byte[] GetAsStream()
        {
            RawStream stream=new RawStream(16);
            stream.WriteUInt32(number);
            stream.WriteSingle(hitPositionX);
            stream.WriteSingle(hitPositionZ);
            stream.WriteSingle(hitNormalPositionX);
            stream.WriteSingle(hitNormalPositionZ);

            return stream.GetRawContent();
        }
        #endregion
    }
}
