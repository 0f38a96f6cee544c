/*
 * Turns values into bytes in a fixed-size array and reads them back, using one cursor for both
 * reading and writing. Numbers are in the machine's native byte order. Strings are a two-byte
 * length followed by UTF-8 bytes. WriteObject writes an object as a UTF type encoding, a short
 * BMRegistry id and then the fields the object writes itself, and ReadObject consumes that same
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityServer.Util.Conversion;
using UnityServer.Util.Logging;

namespace UnityServer.IO
{
	public class BMStream {
		
		private static ILogger log = LoggerFactory.GetLogger("BMStream");
		public static int DEFAULT_BUFFER_SIZE = 1024;
		private static EndianBitConverter bitConverter;
		
		int pointer = 0;
		Encoding stringEncoder = new UTF8Encoding();
		
		byte[] buffer;
		
		// static constructor
		static BMStream() {
			// Chooses the converter that matches the machine's byte order, so reads agree with the
			// System.BitConverter calls used by some write methods.
			if (BitConverter.IsLittleEndian) {
				bitConverter = EndianBitConverter.Little;
			} else {
				bitConverter = EndianBitConverter.Big;
			}
		}
	
		public BMStream() {
			buffer = new byte[DEFAULT_BUFFER_SIZE];
		}
		
		public BMStream(int size) {
			buffer = new byte[size];
		}
		
		/// <summary>
		/// Wraps the caller's array without copying it, with the cursor at 0.
		/// </summary>
		public BMStream (byte[] buffer)
		{
			this.buffer = buffer;
		}
		
		/// <summary>
		/// Copies the whole source array but not its cursor, so the copy starts at position 0.
		/// </summary>
		public BMStream(BMStream stream) {
			buffer = new byte[stream.buffer.Length];
			Array.Copy(stream.buffer, buffer, buffer.Length);
		}
		
		
		public bool ReadBoolean () {
			bool ret = bitConverter.ToBoolean(buffer, pointer);
			pointer++;
			return ret;
		}
		
		public double ReadDouble () {
			double ret = bitConverter.ToDouble(buffer, pointer);
			pointer += 8;
			return ret;
		}
		
		public float ReadFloat () {
			float ret = bitConverter.ToSingle(buffer, pointer);
			pointer += 4;
			return ret;
		}
		
		public long ReadLong () {
			long ret = bitConverter.ToInt64(buffer, pointer);
			pointer += 8;
			return ret;
		}
		
		public int ReadInt () {
			int ret = bitConverter.ToInt32(buffer, pointer);
			pointer += 4;
			return ret;
		}
		
		public short ReadShort () {
			short ret = bitConverter.ToInt16(buffer, pointer);
			pointer += 2;
			return ret;
		}
		
		public int ReadUnsignedByte () {
			return 0;
		}
		
		public uint ReadUnsignedInt () {
			// Reinterprets the signed bits, so -1 reads as 4294967295; likewise ReadUnsignedShort
			// maps -1 to 65535.
			uint ret = (uint) bitConverter.ToInt32(buffer, pointer);
			pointer += 4;
			return ret;
		}
		
		public int ReadUnsignedShort () {
			int ret = (ushort) bitConverter.ToInt16(buffer, pointer);
			pointer += 2;
			return ret;
		}
		
		public string ReadUTF () {
			// Reads the length prefix written by WriteUTF; for example "hi" takes 4 bytes and
			// advances the cursor by 4.
			int size = ReadShort();
			string ret = stringEncoder.GetString(buffer, pointer, size);
			pointer += size;
			return ret;
		}
		
		public string ReadUTFBytes (int Length) {
			return "";
		}
		
		public object ReadObject(bool allowPacket) {
			
			string encoding = ReadUTF();
			short id = ReadShort();
			
			Type t = BMRegistry.GetType(id);
			// If packets are not allowed and id 0 is registered, the buffer is replaced by one a
			// byte longer with a leading 0, the cursor stays where it is, and null is returned.
			if(!allowPacket && t != null && id == 0) {
				log.Debug("DONTA LLOW PING!!!");
				byte[] tempBuffer = new byte[buffer.Length + 1];
				tempBuffer[0] = 0;
				buffer.CopyTo(tempBuffer, 1);	
				buffer = tempBuffer;
				log.Debug("made new buffer");
				return null;
			} else if (t != null) {
				
				// The registered type needs a public parameterless constructor, and the new
				// instance reads its own fields starting at the current cursor.
				BMExternalisable instance = (BMExternalisable) Activator.CreateInstance(t);
				try {
					instance.ReadExternal(this);
				} catch (BMStreamException bmse) {
					throw bmse;
				} catch (Exception e) {
					log.Error("Problem reading instance of object from stream: {0},{1}", e.Message, instance);
					throw;
				}
				return instance;
			} else {
				log.Error("There is no Type defined for ref (" + id + ")");
				// An unregistered id throws with UNDEFINED_TYPE instead of returning null.
				throw new BMStreamException(BMStreamException.UNDEFINED_TYPE, 
											"There is not Type for " + id);
			}
			
			
		} 
		
		public object ReadObject() {
			return ReadObject(true);
		}
		
		public void Write (byte[] buffer) {
			// The buffer never grows, so a copy past its end throws and leaves the cursor unmoved.
			Array.Copy(buffer, 0, this.buffer, pointer, buffer.Length);
			pointer += buffer.Length;
		}
		
		public void WriteInt (int Value) {
			Write(bitConverter.GetBytes(Value));
		}
		
		public void WriteShort (short Value) {
			Write(bitConverter.GetBytes(Value));
		}
		
		public void WriteBoolean (bool Value) {
			Write(bitConverter.GetBytes(Value));
		}
		
		public void WriteBytes (byte[] bytes) {
			Write(bytes);
		}
		
		public void WriteBytes (byte[] bytes, int offset) {
			
		}
		
		public void WriteBytes(byte[] bytes, int offset, int length) {
			
		}
		
		public void WriteDouble(double Value) {
			Write(BitConverter.GetBytes(Value));
		}
		
		public void WriteFloat(float Value) {
			Write(BitConverter.GetBytes(Value));
		}
		
		public void WriteLong(long Value) {
			Write(BitConverter.GetBytes(Value));
		}
		
		public void WriteMultiByte(string Value, string Encoding) {
			
		}
		
		public void WriteUnsignedInt(uint Value) {
			Write(BitConverter.GetBytes(Value));
		}
		
		public void WriteUTF(string value) {
			byte[] tempBuffer = stringEncoder.GetBytes(value);
			// Writes the byte count, not the character count; counts above 32767 wrap when cast to
			// short.
			WriteShort((short) tempBuffer.Length);
			Write(tempBuffer);
		}
		
		public void WriteUTFBytes(string Value) {
			
		}
		
		public void WriteObject (object Value) {
			
			
			// Value must be non-null; the registry is looked up by the type's short name, without
			// its namespace.
			string typeName = Value.GetType().Name;
			string typeEncoding = BMRegistry.GetEncodingForType(typeName);
			
			WriteUTF (typeEncoding);
			
			short id = BMRegistry.GetId(Value.GetType());
			WriteShort(id);
			
			
			
			// An object that isn't BMExternalisable gets only the header, with no body.
			if (Value is BMExternalisable) {
				((BMExternalisable)Value).WriteExternal (this);
			}
			
		}
		
		public byte[] Buffer {
			// Returns the whole backing array, including unused space beyond Size.
			get {return buffer;}
		}
		
		public int Size {
			get {return pointer;}
		}
		
	}
}
