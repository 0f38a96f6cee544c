/*
 * Writes one boxed value to a BMStream as an encoding tag string followed by its payload, and
 * reads it back by switching on that tag. Writing takes the tag from BMRegistry using the value's
 * runtime type name. An externalisable value then goes through WriteObject, a string through
 * WriteUTF and a number as raw bytes. Reading maps each known tag to the matching BMStream read,
 * so the reader and the writer must agree on tags and payload layout.
 */
using UnityEngine;
using System;
using System.Text;

namespace UnityServer.IO
{
    public class BMParameter : BMExternalisable
    {
        /// <summary>
        /// Holds the boxed value; it is null after the parameterless constructor until ReadExternal
        /// or the Value setter sets it.
        /// </summary>
        private object val;

        public BMParameter()
        {
        }

        public BMParameter(object val)
        {
            this.val = val;
        }

        public void ReadExternal(BMStream stream)
        {
            // The tag is read before the payload because WriteExternal writes it first; an
            // unrecognised tag matches no case and leaves val unchanged.
            string encoding = stream.ReadUTF();

            switch (encoding)
            {
                case "i" :
                    val = stream.ReadInt();
                    break;

                case "I" :
                    val = stream.ReadUnsignedInt();
                    break;

                case "s" :
                    val = stream.ReadShort();
                    break;

                case "S" :
                    val = stream.ReadUnsignedShort();
                    break;

                case "f" :
                    val = stream.ReadFloat();
                    break;

                case "d" :
                    val = stream.ReadDouble();
                    break;

                case "*" :
                    val = stream.ReadUTF();
                    break;

                case "@" :
                    val = stream.ReadObject();
                    break;
            }
        }

        public void WriteExternal(BMStream stream)
        {
            // A null val throws a NullReferenceException here, before anything is written.
            Type type         = val.GetType();
            string encoding   = BMRegistry.GetEncodingForType(type.Name);

            stream.WriteUTF(encoding);

            // This check comes before the type-name switch, so an externalisable value goes
            // through WriteObject whatever its type name.
            if (val is BMExternalisable)
            {
                stream.WriteObject(val);
            }
            else
            {
                byte[] bytes = null;
                
                // Each number is written as its BitConverter bytes in machine byte order, as
                // BMStream reads them back, and a string as WriteUTF.
                switch (type.Name)
                {
                    case "String":
                        stream.WriteUTF((string)val);
                        break;

                    case "Int16":
                        bytes = BitConverter.GetBytes((short)val);
                        break;

                    case "UInt16":
                        bytes = BitConverter.GetBytes((ushort)val);
                        break;

                    case "Int32":
                        bytes = BitConverter.GetBytes((int)val);
                        break;

                    case "UInt32":
                        bytes = BitConverter.GetBytes((uint)val);
                        break;

                    case "Single":
                        bytes = BitConverter.GetBytes((float)val);
                        break;

                    case "Double":
                        bytes = BitConverter.GetBytes((double)val);
                        break;
                }

                // For a String, bytes stays null because WriteUTF has already written the payload,
                // so nothing more is written.
                if (bytes != null)
                {
                    stream.WriteBytes(bytes);
                }
            }
        }

        public object Value
        {
            get { return val; }
            set { val = value; }
        }
    }
}
