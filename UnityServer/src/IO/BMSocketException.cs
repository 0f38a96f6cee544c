using System;
using System.Net.Sockets;

namespace UnityServer.IO
{
    /// <summary>
    /// Holds an indicator of the failure and an attached exception
    /// for an error which occured within a BMSocket.
    /// </summary>
    public class BMSocketException
    {
        public String Message;
        public int type;

        /// <summary>
        /// Error type codes placed in the type field.
        /// </summary>
        public static int SOCKET_FAILED = 1001;
        public static int SOCKET_GENERAL_ERROR = 1002;
        public static int SOCKET_FAILED_SAFE = 1003;
        public static int SOCKET_PARSE_ERROR = 1004;

        public SocketException exception;

        public BMSocketException(int type, string message, SocketException exception)
        {
            this.type = type;
            this.Message = message;
            this.exception = exception;
        }
    }
}
