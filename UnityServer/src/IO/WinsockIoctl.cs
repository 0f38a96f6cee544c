/*
 * Winsock ioctl control codes for routing-interface and address-list queries.
 */
using System.Net.Sockets;

namespace UnityServer.IO
{
    public class WinsockIoctl
    {
        public const int SIO_ROUTING_INTERFACE_QUERY = -939524076;
        public const int SIO_ADDRESS_LIST_QUERY = 1207959574;
    }
}
