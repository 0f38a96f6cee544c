/*
 * Stream error with a numeric type code; UNDEFINED_TYPE (1) marks an unregistered object id.
 */
using System;

namespace UnityServer.IO
{
	
	public class BMStreamException: Exception {
		
		public int type;
		
		public static int UNDEFINED_TYPE = 1;
		
		public BMStreamException(int type, string message): base(message) {
			this.type = type;
		}

	}
}
