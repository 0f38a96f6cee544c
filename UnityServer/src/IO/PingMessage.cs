/*
 * Carries an identifier string and a device address, serialised as a UTF string followed by an
 * address object.
 */
namespace UnityServer.IO
{
	public class PingMessage : BMExternalisable
	{
		/// <summary>
		/// Starts empty, so WriteExternal still has a string after the parameterless constructor.
		/// </summary>
		public string UID="";
		public BMAddress deviceAddress;
		
		public PingMessage ()
		{
		}
		
		public PingMessage(string id, BMAddress address){
			UID=id;
			deviceAddress=address;
		}
		
		public void WriteExternal(BMStream output){
			output.WriteUTF(UID);
			output.WriteObject(deviceAddress);
		}
		
		public void ReadExternal(BMStream input){
			UID=input.ReadUTF();
			deviceAddress=(BMAddress)input.ReadObject();
		}
	}
}
