/*
 * Runs a UDP endpoint on the loopback address that exchanges UTF-8 JSON commands with one
 * companion client. StartServer binds the socket and loops on a background task. Each received
 * datagram overwrites _clientEndPoint, so commands always go to whichever peer sent last. Nothing
 * is sent until a first datagram has arrived, and StopServer ends the loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SystemCommon;

namespace AndroidCommon
{
	public class SocketHelper
	{
		public static void UpdateClientBg(string url)
		{
			try
			{
				// The URL is cached even when no client is known yet. A later greeting from the
				// client then makes the receive loop resend it.
				SocketHelper._cacheBgUrl = url;
				if (SocketHelper._clientEndPoint != null)
				{
					if (!string.IsNullOrWhiteSpace(url))
					{
						RequestData requestData = new RequestData
						{
							cmd = "updatebg",
							arg = url
						};
						string s = JsonHelper.SerializeJson(requestData);
						byte[] bytes = Encoding.UTF8.GetBytes(s);
						SocketHelper._udp.Send(bytes, bytes.Length, SocketHelper._clientEndPoint);
					}
				}
			}
			catch
			{
			}
		}

		public static void KillClientProcess(string packageName)
		{
			try
			{
				if (SocketHelper._clientEndPoint != null)
				{
					if (!string.IsNullOrWhiteSpace(packageName))
					{
						RequestData requestData = new RequestData
						{
							cmd = "Killtasts",
							arg = packageName
						};
						string s = JsonHelper.SerializeJson(requestData);
						byte[] bytes = Encoding.UTF8.GetBytes(s);
						SocketHelper._udp.Send(bytes, bytes.Length, SocketHelper._clientEndPoint);
						// The call returns only after a 500 ms pause that follows the send.
						Thread.Sleep(500);
					}
				}
			}
			catch
			{
			}
		}

		public static void StartServer()
		{
			try
			{
				SocketHelper._receiveFlag = true;
				SocketHelper._udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 60529));
				Task.Factory.StartNew(delegate()
				{
					while (SocketHelper._receiveFlag)
					{
						try
						{
							// Receive blocks, then writes the sender's address into the shared
							// field that every send uses.
							byte[] bytes = SocketHelper._udp.Receive(ref SocketHelper._clientEndPoint);
							string reply = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
							if (reply.Contains("welcometome_from_bluestacksdriver") && !string.IsNullOrWhiteSpace(SocketHelper._cacheBgUrl))
							{
								SocketHelper.UpdateClientBg(SocketHelper._cacheBgUrl);
							}
						}
						catch
						{
						}
					}
				});
			}
			catch
			{
			}
		}

		public static void StopServer()
		{
			try
			{
				SocketHelper._receiveFlag = false;
				// Closing the socket makes the pending Receive throw. The loop's catch swallows
				// that, and the cleared flag then stops the loop.
				SocketHelper._udp.Close();
			}
			catch
			{
			}
		}

		private static UdpClient _udp = null;

		private static IPEndPoint _clientEndPoint = null;

		private static bool _receiveFlag = true;

		private static string _cacheBgUrl = "";
	}
}
