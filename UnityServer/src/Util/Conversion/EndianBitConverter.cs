/*
 * Converts numbers to and from bytes in big- or little-endian order through the shared Big and
 * Little instances. Integers go through FromBytes and ToBytes, which walk bytes most significant
 * first while Index places each byte, and floats reuse the integer paths on their bit patterns.
 */
using System;

namespace UnityServer.Util.Conversion
{
	/// <summary>
	/// Reads and writes numbers in a chosen byte order; BitConverter only knows the machine's.
	/// </summary>
	public class EndianBitConverter
	{
		public static readonly EndianBitConverter Little = new EndianBitConverter(Endianness.LittleEndian);
		public static readonly EndianBitConverter Big = new EndianBitConverter(Endianness.BigEndian);

		private Endianness endianness;

		private EndianBitConverter(Endianness endianness)
		{
			this.endianness = endianness;
		}

		// The byte at offset i of a count-byte number, counted from the most significant.
		private int Index(int startIndex, int count, int i)
		{
			return endianness == Endianness.BigEndian ? startIndex + i : startIndex + count - 1 - i;
		}

		private long FromBytes(byte[] value, int startIndex, int count)
		{
			long ret = 0;
			for (int i = 0; i < count; i++) {
				// Each step shifts in the next less significant byte, so bytes 12 34 read as
				// 0x1234 big-endian and 0x3412 little-endian.
				ret = (ret << 8) | value[Index(startIndex, count, i)];
			}
			return ret;
		}

		private byte[] ToBytes(long value, int count)
		{
			byte[] ret = new byte[count];
			// Fills from the least significant byte up, so int 0x01020304 gives 01 02 03 04
			// big-endian and 04 03 02 01 little-endian.
			for (int i = count - 1; i >= 0; i--) {
				ret[Index(0, count, i)] = (byte)value;
				value >>= 8;
			}
			return ret;
		}

		public bool ToBoolean(byte[] value, int startIndex)
		{
			return value[startIndex] != 0;
		}

		public short ToInt16(byte[] value, int startIndex)
		{
			// The narrowing cast restores the sign: FF FF reads as 65535, which becomes -1.
			return (short)FromBytes(value, startIndex, 2);
		}

		public int ToInt32(byte[] value, int startIndex)
		{
			return (int)FromBytes(value, startIndex, 4);
		}

		public long ToInt64(byte[] value, int startIndex)
		{
			return FromBytes(value, startIndex, 8);
		}

		public float ToSingle(byte[] value, int startIndex)
		{
			return BitConverter.Int32BitsToSingle(ToInt32(value, startIndex));
		}

		public double ToDouble(byte[] value, int startIndex)
		{
			return BitConverter.Int64BitsToDouble(ToInt64(value, startIndex));
		}

		public byte[] GetBytes(bool value)
		{
			return new byte[] { value ? (byte)1 : (byte)0 };
		}

		public byte[] GetBytes(short value)
		{
			return ToBytes(value, 2);
		}

		public byte[] GetBytes(int value)
		{
			return ToBytes(value, 4);
		}
	}
}
