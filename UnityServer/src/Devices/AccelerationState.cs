/*
 * Holds a three-axis acceleration reading as doubles and serializes it through BMStream. It can
 * also convert the reading to a Unity Vector3 or to text.
 */
using UnityEngine;
using UnityServer.IO;

namespace UnityServer.Devices
{
	public class AccelerationState : BMExternalisable
	{
		public double x;
		public double y;
		public double z;
		
		/// <summary>
		/// The fields are written in x, y, z order, and ReadExternal reads them back in that order;
		/// changing one method breaks the other.
		/// </summary>
		public void WriteExternal(BMStream output ) {
			output.WriteDouble( this.x );
			output.WriteDouble( this.y );
			output.WriteDouble( this.z );
		}


		public void ReadExternal( BMStream input ) {
			this.x = input.ReadDouble();
			this.y = input.ReadDouble();
			this.z = input.ReadDouble();
		}
		
		/// <summary>
		/// Each double is narrowed to float, so precision beyond float range and digits is lost.
		/// </summary>
		public Vector3 ToVector3() {
			return new Vector3((float)x, (float)y, (float)z);	
		}
		
		public override string ToString() {
			return "AccelInfo [" + x + ", " + y + ", " + z + "]";	
		}
	}
}
