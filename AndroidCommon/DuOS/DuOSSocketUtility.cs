/*
 * Talks to the client inside the emulator over UDP. StartServer binds a UDP port and runs a
 * background loop that waits for the client's handshake datagram and records the sender's
 * endpoint. After that, UpdateClientBg and KillClientProcess each send one JSON datagram straight
 * to that endpoint; before a handshake they send nothing. StopServer closes the socket and forgets
 * the endpoint, so a new handshake is needed after the next start. Errors are swallowed
 * throughout.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using SystemCommon;
using System.Runtime.CompilerServices;
using System.Text;

namespace AndroidCommon.DuOS
{
    internal class DuOSSocketUtility
    {
        /// <summary>
        /// Bound in StartServer and used both to receive the handshake and to send commands.
        /// </summary>
        private static UdpClient _udp = null;

        /// <summary>
        /// Null until a handshake arrives; whether it is set is also the reported online state.
        /// </summary>
        private static IPEndPoint _clientEndPoint = null;

        private static bool _receiveFlag = false;

        // 缓存的客户端 背景图片地址
        private static string _cacheBgUrl = "";

        /// <summary>
        /// 更新独立OS背景图片地址
        /// </summary>
        /// <param name="url"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateClientBg(string url)
        {
            try
            {
                // Stored before the endpoint check, so the URL is kept even when no client has
                // connected yet.
                _cacheBgUrl = url;
                if (_clientEndPoint == null)
                {
                    return;
                }

                // A blank URL sends nothing but still replaces the cached value.
                if (!string.IsNullOrWhiteSpace(url))
                {
                    //组包并转换为utf-8编码的byte数组
                    var jsonStr = JsonHelper.SerializeJson(new RequestData()
                    {
                        cmd = (7666).ToLetter(),
                        arg = url
                    });

                    var sendBytes = Encoding.UTF8.GetBytes(jsonStr);

                    //发送消息
                    _udp.Send(sendBytes, sendBytes.Length, _clientEndPoint);
                }
            }
            catch { }
        }

        /// <summary>
        /// 杀死独立OS客户进程
        /// </summary>
        /// <param name="packageName">Android 应用包名</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void KillClientProcess(string packageName)
        {
            try
            {
                if (_clientEndPoint == null)
                {
                    return;
                }

                if (!string.IsNullOrWhiteSpace(packageName))
                {
                    //组包并转换为utf-8编码的byte数组
                    var jsonStr = JsonHelper.SerializeJson(new RequestData()
                    {
                        cmd = (7686).ToLetter(),
                        arg = packageName
                    });

                    var sendBytes = Encoding.UTF8.GetBytes(jsonStr);

                    //发送消息
                    _udp.Send(sendBytes, sendBytes.Length, _clientEndPoint);
                    // Holds the caller for half a second after sending.
                    System.Threading.Thread.Sleep(500);
                }
            }
            catch { }
        }

        /// <summary>
        /// 启动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartServer()
        {
            try
            {
                if (!_receiveFlag)
                {
                    _receiveFlag = true;

                    // Binds local port 60529 on all interfaces; if the port is taken, the
                    // constructor throws and the outer catch swallows it.
                    _udp = new UdpClient(60529);

                    Task.Factory.StartNew(() =>
                    {
                        while (_receiveFlag)
                        {
                            try
                            {
                                //此地址是客服端发送的数据报的地址，参数传进去一个空ref值，它会自动改变值为客户端的地址。
                                //下个send方法 及可以将数据报发送到相应的客户端了
                                IPEndPoint ipPoint = null;
                                //收DataGramPacket，此步会一直阻塞直到收到数据报或超出延时范围
                                //收取客户端数据报
                                byte[] receiveBytes = _udp.Receive(ref ipPoint);
                                // Either of two handshake strings is accepted; anything else is
                                // ignored and the loop keeps waiting.
                                string receiveStr = Encoding.UTF8.GetString(receiveBytes, 0, receiveBytes.Length);

                                // 比对是否是客户端响应连接请求
                                if (receiveStr == (7712).ToLetter() || receiveStr == (8666).ToLetter())
                                {
                                    _clientEndPoint = ipPoint;
                                    // The loop ends after the first handshake, so later datagrams
                                    // are not read and a client on a new endpoint is not picked up
                                    // until a restart.
                                    break;
                                }
                            }
                            catch { }
                        }
                    });
                }
            }
            catch { }
        }

        /// <summary>
        /// 结束
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopServer()
        {
            try
            {
                if (_udp != null)
                {
                    // Closing the socket makes a pending Receive throw; the loop catches that and
                    // exits once _receiveFlag is false.
                    _udp.Close();
                }

                _receiveFlag = false;
                _udp = null;
                _clientEndPoint = null;
                _cacheBgUrl = "";
            }
            catch { }
        }

        /// <summary>
        /// 获取客户端连接状态
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetClientOnlineState()
        {
            // True from the first handshake until StopServer.
            return _clientEndPoint != null;
        }
    }

    /// <summary>
    /// Serialized by JsonHelper into the JSON body of each datagram sent to the client.
    /// </summary>
    public class RequestData
    {
        /// <summary>
        /// 独立OS客户端支持的命令类型 
        /// 1、切换背景图片动作，参数格式：图片url地址
        /// 2、杀死Adnroid应用进程，参数格式：应用包名
        /// </summary>
        public string cmd { get; set; }

        /// <summary>
        /// cmd命令的参数
        /// </summary>
        public string arg { get; set; }
    }

    public class ResponseData
    {
        /// <summary>
        /// 与命令一致
        /// </summary>
        public string cmd { get; set; }

        /// <summary>
        /// 执行结果，true表示成功，false表示异常
        /// </summary>
        public bool result { get; set; }
    }
}
