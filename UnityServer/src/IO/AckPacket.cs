/*
 * Serialisable pairing of a device and an address, written and read as two objects through
 * BMStream.
 */
namespace UnityServer.IO
{
	public class AckPacket : BMExternalisable
	{
		public BMDevice device;
		public BMAddress address;
		
		public AckPacket (){}
		
		public AckPacket(BMDevice device, BMAddress address)
		{
			this.device = device;
			this.address = address;
		}
		
		public void WriteExternal(BMStream output)
		{
			output.WriteObject(device);
			output.WriteObject(address);
		}
		
		public void ReadExternal(BMStream input)
		{
			// Fields are read in the same order WriteExternal writes them, and changing either
			// side alone misaligns the stream.
			device = (BMDevice)input.ReadObject();
			address=(BMAddress)input.ReadObject();
		}
	}
}
