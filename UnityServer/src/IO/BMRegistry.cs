using System;
using System.Collections.Generic;
using UnityServer.Devices;

namespace UnityServer.IO
{
	/// <summary>
	/// The wire ids of every type that crosses the wire (BMStream.WriteObject writes the id,
	/// ReadObject makes an instance of the type it names) and BMParameter's type tags.
	/// Both ends must use the same table: an id is the type's place in it.
	/// </summary>
	public static class BMRegistry
	{
		private static Type[] types = {
			typeof(Packet),            // 0: BMStream.ReadObject(false) refuses this id
			typeof(BMAddress),         // 1
			typeof(PingMessage),       // 2
			typeof(AckPacket),         // 3
			typeof(BMAddressList),     // 4
			typeof(BMInvoke),          // 5
			typeof(BMParameter),       // 6
			typeof(AccelerationState), // 7
			typeof(TouchSet),          // 8
			typeof(TouchState),        // 9
			typeof(UnityDevice),       // 10
			typeof(iPhone),            // 11
			typeof(Android)            // 12
		};

		/// <summary>
		/// Tags by CLR type name; anything else is an object, "@", written with WriteObject.
		/// </summary>
		private static Dictionary<string, string> encodings = new Dictionary<string, string> {
			{ "Int32", "i" }, { "UInt32", "I" }, { "Int16", "s" }, { "UInt16", "S" },
			{ "Single", "f" }, { "Double", "d" }, { "String", "*" }
		};

		/// <summary>
		/// The type for a wire id, or null for an id not in the table.
		/// </summary>
		public static Type GetType(short id)
		{
			return id >= 0 && id < types.Length ? types[id] : null;
		}

		/// <summary>
		/// The wire id of a type, or -1 for a type not in the table (it cannot be read back).
		/// </summary>
		public static short GetId(Type type)
		{
			return (short)Array.IndexOf(types, type);
		}

		public static string GetEncodingForType(string typeName)
		{
			string encoding;
			return encodings.TryGetValue(typeName, out encoding) ? encoding : "@";
		}
	}
}
