/*
 * Listens once on UDP port 22964 for up to five seconds. If the first datagram's ASCII text equals
 * a fixed marker string, it returns the sender's IP address as text. A mismatch, a timeout or a
 * receive error gives null, and the last two are logged.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AlmeRa
{
    public class UDPReceiver
    {
        public static string Receive()
        {
            TimeSpan waitTime = TimeSpan.FromSeconds(5);
            UdpClient udpClient = new UdpClient(22964);
            try
            {
                var asyncResult = udpClient.BeginReceive(null, null);

                asyncResult.AsyncWaitHandle.WaitOne(waitTime);
                if (asyncResult.IsCompleted)
                {
                    try
                    {
                        IPEndPoint ipEndpoint = null;
                        // Fills ipEndpoint with the sender's address, which becomes the result on
                        // a match.
                        byte[] result = udpClient.EndReceive(asyncResult, ref ipEndpoint);
                        string message = Encoding.ASCII.GetString(result);
                        if (message == "6D3CB68B-EF80-4C65-A17C-AC66FFC34913")
                        {
                            return ipEndpoint.Address.ToString();
                        }

                        return null;
                    }
                    catch (Exception e)
                    {
                        LogEventViewer.WriteToUranusLog("Could not receive UPD response from Zenrilin. Reason: " + e.ToString(), false);
                        return null;
                    }
                } else
                {
                    LogEventViewer.WriteToUranusLog("Timeout", false);
                    return null;
                }
            }
            finally
            {
                // Closing in finally releases the port so a later Receive call can bind it again.
                udpClient.Close();
            }
        }
    }
}
