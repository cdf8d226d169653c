// 代替 KCP 协议库：一条消息 = 一个 UDP 数据报（帧格式同 TCP），没有重传、排序和拥塞控制。
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameFramework;

namespace GameMain.Net
{
    /// <summary>
    /// 房间服务器连接（KCP 的替身）：UDP 收发，接收线程把消息放进 RecvQueue。
    /// </summary>
    public class KcpPeer
    {
        /// <summary>
        /// The current socket. Each receive thread compares it with the socket it was started for
        /// and exits once Close or a new Connect replaces it.
        /// </summary>
        private UdpClient m_Udp;

        public ConcurrentQueue<MsgBase> RecvQueue { get; } = new ConcurrentQueue<MsgBase>();

        /// <summary>
        /// 连接标识（玩家 id）。
        /// </summary>
        public string Uid { get; private set; }

        /// <summary>
        /// 连接握手（代替 KCP 建立会话）的编号：Connect 发出的第一个数据报，内容为 Uid。
        /// </summary>
        public const uint C_ConnectId = 0;

        public void Connect(string ip, int port, string uid)
        {
            Uid = uid;
            UdpClient udp = new UdpClient(AddressFamily.InterNetwork);
            udp.Connect(ip, port);
            m_Udp = udp;
            // The first datagram carries id C_ConnectId with the UTF-8 uid as its body. For
            // example, uid "7" gives a length field of 5, id 0, then one byte.
            byte[] hello = new MsgBase(C_ConnectId, System.Text.Encoding.UTF8.GetBytes(uid)).Encode();
            udp.Send(hello, hello.Length);
            // The thread captures this udp rather than reading m_Udp, so after a reconnect it
            // still knows which socket it owns.
            Thread th = new Thread(() => Run(udp));
            th.IsBackground = true;
            th.Start();
        }

        private void Run(UdpClient udp)
        {
            IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
            while (m_Udp == udp)
            {
                try
                {
                    RecvQueue.Enqueue(MsgBase.Decode(udp.Receive(ref ep)));
                }
                catch (ObjectDisposedException)
                {
                    // Close disposes the socket while Receive is blocked, which ends the thread
                    // here.
                    return;
                }
                catch (Exception e)
                {
                    // 对端端口未开时收到 ICMP 拒绝；数据报丢失如同 UDP 本身。
                    if (m_Udp != udp)
                    {
                        return;
                    }
                    // Other errors on the still-current socket are only logged, and receiving
                    // continues.
                    DebugHandler.LogWarning("[Kcp] recv: " + e.Message);
                }
            }
        }

        public void KcpSend(MsgBase msg)
        {
            // Read once into a local so that a concurrent Close that nulls m_Udp cannot change it
            // between the check and the send.
            UdpClient udp = m_Udp;
            if (udp == null)
            {
                DebugHandler.LogWarning("[Kcp] not connected, drop " + msg.Name);
                return;
            }
            DebugHandler.Log("[Kcp] send " + msg.Name);
            byte[] frame = msg.Encode();
            udp.Send(frame, frame.Length);
        }

        public void Close()
        {
            UdpClient udp = m_Udp;
            // Cleared before closing, so the receive thread sees the change when its blocked
            // Receive fails.
            m_Udp = null;
            if (udp != null)
            {
                udp.Close();
            }
        }
    }
}
