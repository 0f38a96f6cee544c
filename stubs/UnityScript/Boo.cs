// Replaces the Boo runtime types the scripts call: Boo.Lang.Hash and Boo.Lang.Runtime.RuntimeServices
// (the dynamic conversion, concatenation and equality helpers the UnityScript compiler emits).
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang {
	public class Hash : Hashtable {
		public Hash() { }
	}
}

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		// Converts value to toType: as is when it already is one, numbers between numeric types,
		// else through an op_Implicit/op_Explicit of either type; otherwise returned unchanged.
		public static object Coerce(object value, Type toType) {
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (IsNumeric(value) && (toType.IsPrimitive || toType == typeof(decimal)))
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			MethodInfo op = FindConversion(value.GetType(), value.GetType(), toType) ?? FindConversion(toType, value.GetType(), toType);
			return op != null ? op.Invoke(null, new object[] { value }) : value;
		}

		static MethodInfo FindConversion(Type owner, Type from, Type to) {
			foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static)) {
				if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
					return m;
			}
			return null;
		}

		static bool IsNumeric(object o) {
			switch (Type.GetTypeCode(o.GetType())) {
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32: case TypeCode.UInt32:
				case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: case TypeCode.Char:
					return true;
				default:
					return false;
			}
		}

		public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }
		public static string op_Addition(string lhs, object rhs) { return string.Concat(lhs, rhs); }

		// Numbers compare by value across types (1 == 1.0); otherwise Equals, so a destroyed engine object equals null.
		public static bool EqualityOperator(object lhs, object rhs) {
			if (lhs == rhs) return true;
			if (lhs == null) return rhs.Equals(null);
			if (rhs == null) return lhs.Equals(null);
			if (IsNumeric(lhs) && IsNumeric(rhs)) {
				if (lhs is decimal || rhs is decimal) return Convert.ToDecimal(lhs) == Convert.ToDecimal(rhs);
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			}
			return lhs.Equals(rhs);
		}

		public static bool UnboxBoolean(object value) { return Convert.ToBoolean(value, CultureInfo.InvariantCulture); }
		public static int UnboxInt32(object value) { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
		public static float UnboxSingle(object value) { return Convert.ToSingle(value, CultureInfo.InvariantCulture); }
	}
}
