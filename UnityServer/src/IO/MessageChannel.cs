/*
 * Reliable, ordered channel that sends named calls as BMInvoke data packets and dispatches the
 * ones it receives. Call registers an optional responder and sends its id, or -1 when there is
 * none. ReadPacket looks that id up, and if nothing is found it builds a Responder for Client and
 * the message's method.
 */
namespace UnityServer.IO
{
	public class MessageChannel : NetChannel
	{
		private object client;
		
		private ResponderList responders=new ResponderList();
		
		public MessageChannel (int channel) : base (channel)
		{	
			reliability=ConnectionReliability.RELIABLE_ORDERED;
			Connect();
		}
		
		public void Call(string method, Responder responder, params object[] paramsList){
			int id=-1;

			if(responder !=null){
				id=responders.Add(responder);
			}
		
			BMInvoke data=new BMInvoke(id, method, paramsList);
			
			SendPacket(Packet.CreatePacket(PacketType.DATA, data));
		}
		
		public override void ReadPacket(Packet packet){
			BMInvoke data=(BMInvoke)packet.Message;
			Responder responder=responders.GetAtIndex(data.ID);
			
			if(responder==null){
				responder=new Responder(client, data.Method);
			}
			responder.Invoke(data);
		}
		
		/// <summary>
		/// Target for incoming calls with no registered responder, so it should be set before
		/// packets arrive.
		/// </summary>
		public object Client{
			get{
				return client;
			}set{
				client=value;
			}
		}
	}
}
