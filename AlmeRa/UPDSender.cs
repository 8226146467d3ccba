/*
 * Sends a message as ASCII bytes in one UDP datagram to the given port, addressed to the
 * UDPBroadcastAddress app setting or, when that is unset or empty, the limited broadcast address.
 */
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AlmeRa
{
    public class UPDSender
    {
        public static void Send(int portNumber, string message)
        {
            using (UdpClient udpClient = new UdpClient())
            {
                string address = ConfigurationManager.AppSettings["UDPBroadcastAddress"];
                IPEndPoint endPoint = new IPEndPoint(string.IsNullOrEmpty(address) ? IPAddress.Broadcast : IPAddress.Parse(address), portNumber);
                byte[] sendBytes = Encoding.ASCII.GetBytes(message);
                udpClient.Send(sendBytes, sendBytes.Length, endPoint);
                udpClient.Close();
            }
        }
    }
}
