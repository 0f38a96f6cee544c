using System.Net.Sockets;

namespace UnityServer {
	/// <summary>
	/// Plain error report passed to ServerError listeners; it is not derived from System.Exception
	/// and is never thrown.
	/// </summary>
	public class ObtaNoException {
		/// <summary>
		/// Error type codes carried by ObtaNoException.type; they are fields that can be
		/// reassigned, not constants.
		/// </summary>
		public static int FATAL_ERROR = 0;
		public static int STATUS = 1;
		public static int PARSE_ERROR = 2;
		public static int SAFE_ERROR = 3;
		public static int SOCKET_ERROR = 4;
		public static int ACK_TIMEOUT = 5;
		
		public int type;
		public string message;
		
		public ObtaNoException(int type,  string msg) {
			this.type = type;
			this.message = msg;
		}
	}
	
	public class ObtaNoSocketException:ObtaNoException {
		public SocketException exception;
		
		public ObtaNoSocketException(int type, string msg, SocketException exception) : base (type, msg) {
			this.exception = exception;
		}
	}
	
}
