using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AlmeRa
{
    public class UPDSender
    {
        public static void Send(int portNumber, string message)
        {
            UdpClient udpClient = new UdpClient();
            IPEndPoint endPoint = new IPEndPoint(IPAddress.Broadcast, portNumber);
            byte[] sendBytes = Encoding.ASCII.GetBytes(message);
            udpClient.Send(sendBytes, sendBytes.Length, endPoint);
            udpClient.Close();
        }
    }
}
