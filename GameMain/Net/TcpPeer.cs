/*
 * Runs one TCP connection on a background thread that connects, then reads frames until an error,
 * queuing each decoded message on RecvQueue for the frame loop. State moves Idle → Connecting →
 * Connected → Closed and is volatile, so the frame thread sees the reader's changes. Send writes
 * from the caller's thread under a lock. A closed peer is not reused; the owner creates a new one
 * to reconnect.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using GameFramework;

namespace GameMain.Net
{
    /// <summary>
    /// TCP 连接：连接和接收在自己的线程上；收到的每帧解成 MsgBase 放进 RecvQueue，由帧循环取走。
    /// </summary>
    public class TcpPeer
    {
        public enum PeerState
        {
            Idle,
            Connecting,
            Connected,
            Closed,
        }

        private TcpClient m_Client;
        private NetworkStream m_Stream;
        private readonly object m_SendLock = new object();

        public ConcurrentQueue<MsgBase> RecvQueue { get; } = new ConcurrentQueue<MsgBase>();

        private volatile PeerState m_State = PeerState.Idle;
        public PeerState State
        {
            get { return m_State; }
        }

        /// <summary>
        /// 在后台线程连接，连上后一直接收到断开（每个 TcpPeer 只连一次，重连时换新的）。
        /// </summary>
        public void Connect(string ip, int port)
        {
            m_State = PeerState.Connecting;
            TcpClient client = new TcpClient(AddressFamily.InterNetwork);
            m_Client = client;
            Thread th = new Thread(() => Run(client, ip, port));
            th.IsBackground = true;
            th.Start();
        }

        private void Run(TcpClient client, string ip, int port)
        {
            try
            {
                client.Connect(ip, port);
                m_Stream = client.GetStream();
                m_State = PeerState.Connected;
                DebugHandler.Log("[Tcp] connected " + ip + ":" + port);
                byte[] head = new byte[MsgBase.HeadSize];
                while (true)
                {
                    // ReadExactly blocks until the whole 4-byte length arrives, so frames split
                    // across TCP segments are reassembled. An ended stream throws and leaves the
                    // loop.
                    m_Stream.ReadExactly(head, 0, head.Length);
                    int len = MsgBase.ReadLength(head);
                    byte[] body = new byte[len];
                    m_Stream.ReadExactly(body, 0, len);
                    RecvQueue.Enqueue(MsgBase.DecodeBody(body, len));
                }
            }
            catch (Exception e)
            {
                DebugHandler.LogWarning("[Tcp] closed " + ip + ":" + port + " (" + e.Message + ")");
            }
            // Both a connect failure and a read error end here, and Closed is set only after the
            // socket is closed.
            client.Close();
            m_State = PeerState.Closed;
        }

        /// <summary>
        /// 发送一帧；未连接时丢弃并返回 false。
        /// </summary>
        public bool Send(MsgBase msg)
        {
            if (m_State != PeerState.Connected)
            {
                DebugHandler.LogWarning("[Tcp] not connected, drop " + msg.Name);
                return false;
            }
            byte[] frame = msg.Encode();
            try
            {
                // The lock keeps frames sent from different threads from interleaving in the
                // stream.
                lock (m_SendLock)
                {
                    m_Stream.Write(frame, 0, frame.Length);
                }
                return true;
            }
            catch (Exception e)
            {
                DebugHandler.LogWarning("[Tcp] send " + msg.Name + " failed: " + e.Message);
                // Closing the client ends the reader's blocked read, so Run marks the peer Closed.
                m_Client.Close();
                return false;
            }
        }
    }
}
