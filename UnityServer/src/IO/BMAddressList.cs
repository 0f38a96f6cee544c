/*
 * Fixed array of addresses serialised as a count followed by each address object, so ReadExternal
 * rebuilds an array of the size WriteExternal recorded.
 */
namespace UnityServer.IO
{
	public class BMAddressList : BMExternalisable
	{
		private BMAddress[] list;
		
		/// <summary>
		/// Leaves list null, so Get, Length and WriteExternal need ReadExternal or the array
		/// constructor first.
		/// </summary>
		public BMAddressList ()
		{
		}
		
		public BMAddressList(BMAddress[] list){
			this.list=list;
		}
		
		public BMAddress Get(int index){
			return list[index];
		}
		
		public void ReadExternal(BMStream stream){
			// A count of zero gives an empty array and no objects are read.
			int length= stream.ReadInt();
			list=new BMAddress[length];
			for(int i=0; i<length;i++){                               
				list[i] = (BMAddress)stream.ReadObject();
			}			
		}
		
		public void WriteExternal(BMStream stream){
			stream.WriteInt(list.Length);
			foreach(BMAddress address in list)
				stream.WriteObject(address);
		}
		
		public int Length{
			get{
				return list.Length;
			}
		}
	}
}
