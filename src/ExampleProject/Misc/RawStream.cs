/*
 * Serializes values into and out of a byte array: a stream either writes, growing its buffer as
 * needed, or reads a copied buffer, and one cursor advances by each value's size. Fixed-size
 * values go through BitConverter in the machine's byte order. Text and length-prefixed byte arrays
 * carry a four-byte count before their bytes. Each Write method returns the stream for chaining,
 * and GetRawContent hands back the written bytes. The extension class builds composite records on
 * top, and each Read and Write pair there must keep the same field order to stay compatible.
 */
using System;
using System.Text;
using ExampleProject.Enums;
using ExampleProject.DTO;


namespace ExampleProject.Misc
{
	internal class RawStream
	{
		internal enum RawStreamModes
		{
			Read, Write
		}
		private const int m_BaseLength = 16;
		/// <summary>
		/// Backing storage. In write mode it may be longer than the data written, so only the first
		/// m_Ptr bytes are meaningful until GetRawContent trims it.
		/// </summary>
		private byte[] m_Buffer;
		/// <summary>
		/// Offset of the next byte to read or write. In write mode it also equals the number of
		/// bytes written so far.
		/// </summary>
		private int m_Ptr;
		private RawStreamModes m_RawStreamMode;
		
		/// <summary>
		/// With no data, the stream starts empty in write mode with room for length bytes. With
		/// data, the first length bytes are copied, so data must hold at least that many or
		/// Array.Copy throws.
		/// </summary>
		internal RawStream(int length = m_BaseLength, byte[] data = null)
		{
			Reset(length, data);
		}
		internal RawStream(uint length, byte[] data) : this((int)length, data)
		{
		}
		/// <summary>
		/// Replaces the buffer and rewinds the cursor, so earlier content and position are dropped.
		/// Only whether newData is null decides the mode.
		/// </summary>
		internal RawStream Reset(int length, byte[] newData)
		{
			m_Buffer = new byte[length];
			if(newData == null)
			{
				m_RawStreamMode = RawStreamModes.Write;
			}else
			{
				Array.Copy(newData, 0, m_Buffer, 0, length);
				m_RawStreamMode = RawStreamModes.Read;
			}
			m_Ptr = 0;
			return this;
		}
		/// <summary>
		/// In write mode the buffer is trimmed in place to the written bytes: 5 bytes in a 16-byte
		/// buffer give a 5-byte array, which remains the stream's own buffer. In read mode the
		/// whole buffer is returned however much has been read.
		/// </summary>
		internal virtual byte[] GetRawContent()
		{
			if(m_RawStreamMode == RawStreamModes.Write)
			{
				if(m_Ptr == 0) return new byte[0];
				if(m_Ptr < m_Buffer.Length)
				{
					Array.Resize(ref m_Buffer, m_Ptr);
				}
			}
			return m_Buffer;
		}

		/// <summary>
		/// Rejects reads outside read mode and any count that is negative or larger than the bytes
		/// left after the cursor, so a bad length prefix fails here rather than inside Array.Copy.
		/// </summary>
		private void CheckReadable(int requiredAdditionalLength)
		{
			if(m_RawStreamMode != RawStreamModes.Read) throw new InvalidOperationException("can't read from RawStream");
			if(requiredAdditionalLength < 0 || requiredAdditionalLength > m_Buffer.Length - m_Ptr) throw new InvalidOperationException("not enough data in RawStream");
		}
		/// <summary>
		/// When a write would pass the buffer end, the buffer grows to twice the needed size: 4
		/// bytes at cursor 16 in a 16-byte buffer need 20 and resize it to 40, so small writes
		/// rarely reallocate.
		/// </summary>
		private void AllocateSize(int requiredAdditionalLength)
		{
			if (m_RawStreamMode != RawStreamModes.Write) throw new InvalidOperationException("can't write to RawStream");
			int newLength = m_Ptr + requiredAdditionalLength;
			if (newLength > m_Buffer.Length)
			{
				Array.Resize(ref m_Buffer, newLength << 1);
			}
		}

		internal Boolean ReadBoolean()
		{
			CheckReadable(1);
			var b = BitConverter.ToBoolean(m_Buffer, m_Ptr);
			m_Ptr += 1;
			return b;
		}
		internal RawStream WriteBoolean(Boolean value)
		{
			AllocateSize(1);
			BitConverter.GetBytes(value).CopyTo(m_Buffer, m_Ptr);
			m_Ptr += 1;
			return this;
		}

		internal Byte ReadByte()
		{
			CheckReadable(1);
			var b = m_Buffer[m_Ptr];
			m_Ptr += 1;
			return b;
		}
		internal RawStream WriteByte(Byte value)
		{
			AllocateSize(1);
			m_Buffer[m_Ptr] = value;
			m_Ptr += 1;
			return this;
		}

		internal SByte ReadSByte()
		{
			CheckReadable(1);
			var b = (SByte)m_Buffer[m_Ptr];
			m_Ptr += 1;
			return b;
		}
		internal RawStream WriteSbyte(SByte value)
		{
			AllocateSize(1);
			m_Buffer[m_Ptr] = (Byte)value;
			m_Ptr += 1;
			return this;
		}

		internal Int16 ReadInt16()
		{
			CheckReadable(2);
			var b = BitConverter.ToInt16(m_Buffer, m_Ptr);
			m_Ptr += 2;
			return b;
		}
		internal RawStream WriteInt16(Int16 value)
		{
			AllocateSize(2);
			BitConverter.GetBytes(value).CopyTo(m_Buffer, m_Ptr);
			m_Ptr += 2;
			return this;
		}

		internal UInt16 ReadUInt16()
		{
			CheckReadable(2);
			var b = BitConverter.ToUInt16(m_Buffer, m_Ptr);
			m_Ptr += 2;
			return b;
		}
		internal RawStream WriteUInt16(UInt16 value)
		{
			AllocateSize(2);
			BitConverter.GetBytes(value).CopyTo(m_Buffer, m_Ptr);
			m_Ptr += 2;
			return this;
		}

		internal Int32 ReadInt32()
		{
			CheckReadable(4);
			var b = BitConverter.ToInt32(m_Buffer, m_Ptr);
			m_Ptr += 4;
			return b;
		}
		internal RawStream WriteInt32(Int32 value)
		{
			AllocateSize(4);
			BitConverter.GetBytes(value).CopyTo(m_Buffer, m_Ptr);
			m_Ptr += 4;
			return this;
		}

		internal UInt32 ReadUInt32()
		{
			CheckReadable(4);
			var b = BitConverter.ToUInt32(m_Buffer, m_Ptr);
			m_Ptr += 4;
			return b;
		}
		internal RawStream WriteUInt32(UInt32 value)
		{
			AllocateSize(4);
			BitConverter.GetBytes(value).CopyTo(m_Buffer, m_Ptr);
			m_Ptr += 4;
			return this;
		}

		internal Int64 ReadInt64()
		{
			CheckReadable(8);
			var b = BitConverter.ToInt64(m_Buffer, m_Ptr);
			m_Ptr += 8;
			return b;
		}
		internal RawStream WriteInt64(Int64 value)
		{
			AllocateSize(8);
			BitConverter.GetBytes(value).CopyTo(m_Buffer, m_Ptr);
			m_Ptr += 8;
			return this;
		}

		internal UInt64 ReadUInt64()
		{
			CheckReadable(8);
			var b = BitConverter.ToUInt64(m_Buffer, m_Ptr);
			m_Ptr += 8;
			return b;
		}
		internal RawStream WriteUInt64(UInt64 value)
		{
			AllocateSize(8);
			BitConverter.GetBytes(value).CopyTo(m_Buffer, m_Ptr);
			m_Ptr += 8;
			return this;
		}

		/// <summary>
		/// Ticks are read as UTC to match WriteDateTime, which converts to universal time before
		/// storing, so a local time round-trips as its UTC equivalent.
		/// </summary>
		internal DateTime ReadDateTime()
		{
			CheckReadable(8);
			var b = new DateTime(BitConverter.ToInt64(m_Buffer, m_Ptr), DateTimeKind.Utc);
			m_Ptr += 8;
			return b;
		}
		internal RawStream WriteDateTime(DateTime value)
		{
			AllocateSize(8);
			BitConverter.GetBytes(value.ToUniversalTime().Ticks).CopyTo(m_Buffer, m_Ptr);
			m_Ptr += 8;
			return this;
		}

		internal Single ReadSingle()
		{
			CheckReadable(4);
			var b = BitConverter.ToSingle(m_Buffer, m_Ptr);
			m_Ptr += 4;
			return b;
		}
		internal RawStream WriteSingle(Single value)
		{
			AllocateSize(4);
			BitConverter.GetBytes(value).CopyTo(m_Buffer, m_Ptr);
			m_Ptr += 4;
			return this;
		}

		internal Double ReadDouble()
		{
			CheckReadable(8);
			var b = BitConverter.ToDouble(m_Buffer, m_Ptr);
			m_Ptr += 8;
			return b;
		}
		internal RawStream WriteDouble(Double value)
		{
			AllocateSize(8);
			BitConverter.GetBytes(value).CopyTo(m_Buffer, m_Ptr);
			m_Ptr += 8;
			return this;
		}

		/// <summary>
		/// The 16 bytes are copied into their own array because this Guid constructor takes a whole
		/// array of exactly that length.
		/// </summary>
		internal Guid ReadGuid()
		{
			CheckReadable(16);
			var buf = new byte[16];
			Array.Copy(m_Buffer, m_Ptr, buf, 0, 16);
			var b = new Guid(buf);
			m_Ptr += 16;
			return b;
		}
		internal RawStream WriteGuid(Guid value)
		{
			AllocateSize(16);
			value.ToByteArray().CopyTo(m_Buffer, m_Ptr);
			m_Ptr += 16;
			return this;
		}

		/// <summary>
		/// Expects the layout WriteText produces, an Int32 byte count followed by that many UTF-8
		/// bytes. If the second check throws, the cursor has already moved past the prefix.
		/// </summary>
		internal String ReadText()
		{
			CheckReadable(4);
			var length = BitConverter.ToInt32(m_Buffer, m_Ptr); m_Ptr += 4;
			CheckReadable(length);
			var b = Encoding.UTF8.GetString(m_Buffer, m_Ptr, length);
			m_Ptr += length;
			return b;
		}
		/// <summary>
		/// The prefix counts encoded bytes, not characters, so non-ASCII text stores more bytes
		/// than the string's Length.
		/// </summary>
		internal RawStream WriteText(String value)
		{
			var buf = Encoding.UTF8.GetBytes(value);
			var length = buf.Length;
			AllocateSize(4 + length);
			BitConverter.GetBytes(length).CopyTo(m_Buffer, m_Ptr); m_Ptr += 4;
			buf.CopyTo(m_Buffer, m_Ptr);
			m_Ptr += length;
			return this;
		}

		/// <summary>
		/// When the request covers the whole buffer from the start, the stream's own array is
		/// returned uncopied and shared with the caller. Otherwise a new copy is returned.
		/// </summary>
		internal Byte[] ReadBytesKnownLength(int count)
		{
			CheckReadable(count);
			if (count == m_Buffer.Length && m_Ptr == 0)
			{
				m_Ptr += count;
				return m_Buffer;
			}else
			{
				var buf = new byte[count];
				Array.Copy(m_Buffer, m_Ptr, buf, 0, count);
				m_Ptr += count;
				return buf;
			}
		}
		/// <summary>
		/// Writes raw bytes with no length prefix, so the reader must know count in advance and use
		/// ReadBytesKnownLength.
		/// </summary>
		internal RawStream WriteBytesKnownLength(Byte[] source, int offset, int count)
		{
			AllocateSize(count);
			Array.Copy(source, offset, m_Buffer, m_Ptr, count);
			m_Ptr += count;
			return this;
		}

		/// <summary>
		/// Counterpart of WriteBytes. Unlike ReadBytesKnownLength, it always returns a fresh copy.
		/// </summary>
		internal Byte[] ReadBytes()
		{
			CheckReadable(4);
			var length = BitConverter.ToInt32(m_Buffer, m_Ptr); m_Ptr += 4;
			CheckReadable(length);
			var buf = new byte[length];
			Array.Copy(m_Buffer, m_Ptr, buf, 0, length);
			m_Ptr += length;
			return buf;
		}
		internal RawStream WriteBytes(Byte[] source)
		{
			var length = source.Length;
			AllocateSize(4 + length);
			BitConverter.GetBytes(length).CopyTo(m_Buffer, m_Ptr); m_Ptr += 4;
			source.CopyTo(m_Buffer, m_Ptr);
			m_Ptr += length;
			return this;
		}
	}

	/// <summary>
	/// Reads and writes composite records field by field. Each pair must keep identical order and
	/// widths because the stream stores no field tags.
	/// </summary>
	internal static class RawStreamExtension
	{
		/// <summary>
		/// Object initializer assignments run top to bottom, so fields are consumed in the listed
		/// order. The record spans 32 bytes, including the 6-byte damage profile.
		/// </summary>
		internal static BombSettings ReadBombSettings(this RawStream stream)
		{
			return new BombSettings
			{
				BombType = (BombTypes)stream.ReadByte(), 
				ExplosionPrefab = (NetworkPrefabsList)stream.ReadByte(),
				ExplosionRadius = stream.ReadSingle(), 
				ExplosionDuration = stream.ReadSingle(),
				ProjectilePrefabName = (NetworkPrefabsList)stream.ReadByte(), 
				ProjectilesCount = stream.ReadInt32(), 
				ProjectilesSpeed = stream.ReadSingle(), 
				ProjectileIsPiercing = stream.ReadBoolean(),
				Damage = stream.ReadDamageProfile(), 
				RotationSpeed = stream.ReadSingle(), 
				SpiralArmsCount = stream.ReadByte(), 
				EmissionPulsesCount = stream.ReadByte() 
			};
		}
		internal static void WriteBombSettings(this RawStream stream, BombSettings value)
		{
			stream.WriteByte((Byte)value.BombType);
			stream.WriteByte((Byte)value.ExplosionPrefab);
			stream.WriteSingle(value.ExplosionRadius);
			stream.WriteSingle(value.ExplosionDuration);
			stream.WriteByte((Byte)value.ProjectilePrefabName);
			stream.WriteInt32(value.ProjectilesCount);
			stream.WriteSingle(value.ProjectilesSpeed);
			stream.WriteBoolean(value.ProjectileIsPiercing);
			stream.WriteDamageProfile(value.Damage);
			stream.WriteSingle(value.RotationSpeed);
			stream.WriteByte(value.SpiralArmsCount);
			stream.WriteByte(value.EmissionPulsesCount);
		}

		/// <summary>
		/// Six one-byte values in a fixed order matching WriteDamageProfile.
		/// </summary>
		internal static DamageProfile ReadDamageProfile(this RawStream stream)
		{
			return new DamageProfile
			{
				BasicAttack = stream.ReadByte(), 
				PhysicsAttack = stream.ReadByte(),
				FireAttack = stream.ReadByte(), 
				ColdAttack = stream.ReadByte(), 
				PoisonAttack = stream.ReadByte(), 
				LightningAttack = stream.ReadByte() 
			};
		}
		internal static void WriteDamageProfile(this RawStream stream, DamageProfile value)
		{
			stream.WriteByte(value.BasicAttack);
			stream.WriteByte(value.PhysicsAttack);
			stream.WriteByte(value.FireAttack);
			stream.WriteByte(value.ColdAttack);
			stream.WriteByte(value.PoisonAttack);
			stream.WriteByte(value.LightningAttack);
		}
	}
}
