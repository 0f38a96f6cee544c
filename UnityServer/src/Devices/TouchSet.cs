using UnityServer.IO;

namespace UnityServer.Devices
{
	/// <summary>
	/// Every touch on the phone's screen at one moment; the message of the touch channel.
	/// </summary>
	public class TouchSet : BMExternalisable
	{
		private TouchState[] touches = new TouchState[0];

		public TouchSet()
		{
		}

		public TouchSet(TouchState[] touches)
		{
			this.touches = touches;
		}

		public void WriteExternal(BMStream output)
		{
			output.WriteInt(touches.Length);
			foreach (TouchState touch in touches)
				output.WriteObject(touch);
		}

		public void ReadExternal(BMStream input)
		{
			int length = input.ReadInt();
			touches = new TouchState[length];
			for (int i = 0; i < length; i++) {
				touches[i] = (TouchState)input.ReadObject();
			}
		}

		public TouchState[] Touches {
			get { return touches; }
		}
	}
}
