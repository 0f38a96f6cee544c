using UnityServer.IO;
using UnityServer.Util;

namespace UnityServer.Devices
{
	/// <summary>
	/// One finger on the phone's screen: its id, its phase and its position in screen points.
	/// </summary>
	public class TouchState : BMExternalisable
	{
		public int touchID;
		public TouchPhase phase;
		public Point position = Point.ZERO;

		/// <summary>
		/// Writes id, phase, x and y in that order; ReadExternal reads them back the same way.
		/// </summary>
		public void WriteExternal(BMStream output)
		{
			output.WriteInt(touchID);
			output.WriteInt((int)phase);
			output.WriteFloat(position.x);
			output.WriteFloat(position.y);
		}

		public void ReadExternal(BMStream input)
		{
			touchID = input.ReadInt();
			phase = (TouchPhase)input.ReadInt();
			float x = input.ReadFloat();
			position = new Point(x, input.ReadFloat());
		}
	}
}
