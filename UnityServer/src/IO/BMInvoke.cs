/*
 * Holds one method call: an id, a method name and its parameters. WriteExternal puts it on a
 * BMStream as an int id, a UTF string, an int count and then one BMParameter object per parameter.
 * ReadExternal reads the same layout back and unwraps each BMParameter's Value.
 */
using System;
using System.Collections.Generic;

namespace UnityServer.IO
{
	public class BMInvoke:BMExternalisable
	{
		public BMInvoke()
		{
		}
		
		private int id;
		public BMInvoke(int id, string method)
		{
			this.id = id;
			this.method = method;
			this.paramsList = new Object[0];
		}
		public BMInvoke(int id, string method, object[] paramsList)
		{
			this.id = id;
			this.method = method;
			this.paramsList = paramsList;
		}
		
		public void ReadExternal(BMStream stream)
		{
			this.id = stream.ReadInt();
			this.method = stream.ReadUTF();
			int len = stream.ReadInt();
			
			// With a count of 0, the parameter array keeps its previous value, so an instance
			// built by the parameterless constructor keeps a null Params.
			if(len > 0)
			{
				List<System.Object> values = new List<System.Object>();
				for(int i=0;i<len;i++)
				{
					BMParameter bmp = (BMParameter)stream.ReadObject();
					
					values.Add(bmp.Value);
				}
				this.paramsList = values.ToArray();
			}
		}
		
		public void WriteExternal(BMStream stream)
		{
			stream.WriteInt(id);
			stream.WriteUTF(this.method);
			if(this.paramsList != null)
			{
				stream.WriteInt(this.paramsList.Length);
                foreach (Object value in paramsList)
				{
					stream.WriteObject(new BMParameter(value));
				}
			}
			else
			{
				stream.WriteInt(0);
			}
		}

		private String method;
		public String Method {
            get { return this.method; }
		}
		public int ID {
            get { return this.id; }
		}

        private Object[] paramsList;
        public Object[] Params
        {
			get { return this.paramsList; }
		}
	}
}
