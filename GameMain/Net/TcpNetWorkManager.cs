/*
 * Manages the main-server TCP connection from the frame loop. Update first drains the peer's
 * receive queue, firing each message on EventMsgPool by id, then checks the peer state. While
 * connected it may send an automatic GetTime_Req ping. Once closed, it calls Act_AlertNet once per
 * disconnect and reconnects with a fresh TcpPeer every ReconnectSeconds unless StopAutoConnect was
 * called. One lock-send time is tracked, and the first message received after it counts as the
 * reply.
 */
using System;
using GameFramework;

namespace GameMain.Net
{
    /// <summary>
    /// 主服务器 TCP 管理器：连接、发送、在帧循环线程上把收到的消息分发到 EventMsgPool、断线提示与自动重连、延迟。
    /// </summary>
    public class TcpNetWorkManager
    {
        /// <summary>
        /// 断线后自动重连的间隔（秒）。
        /// </summary>
        private const double ReconnectSeconds = 5;

        /// <summary>
        /// IsAutoPing 打开时自动 ping（GetTime_Req）的间隔（秒）。
        /// </summary>
        private const double PingSeconds = 3;

        private string m_Ip;
        private int m_Port;
        private bool m_AutoConnect = true;
        /// <summary>
        /// Set when Act_AlertNet runs and cleared while connected, so the callback fires once per
        /// outage.
        /// </summary>
        private bool m_Alerted;
        private DateTime m_LastConnectTime;
        private DateTime m_LastPingTime;
        /// <summary>
        /// Send time of the oldest unanswered lock message, or null when none is pending.
        /// </summary>
        private DateTime? m_LockSendTime;

        public TcpPeer TcpPeer { get; private set; } = new TcpPeer();

        /// <summary>
        /// 消息编号 → 处理函数。
        /// </summary>
        public EventPool<MsgBase, object> EventMsgPool { get; } = new EventPool<MsgBase, object>();

        /// <summary>
        /// 登录账号（登录窗口或 SDK 填写）。
        /// </summary>
        public string Account { get; set; } = string.Empty;

        /// <summary>
        /// 打开后，连接期间每 PingSeconds 秒发一次 GetTime_Req，每次加锁消息的往返时间（毫秒）写入 GameDelay。
        /// </summary>
        public bool IsAutoPing { get; set; }

        /// <summary>
        /// 断线回调：每次断线调用一次（在帧循环线程上）。
        /// </summary>
        public Action Act_AlertNet { get; set; }

        /// <summary>
        /// 最后一次收到消息的时间。
        /// </summary>
        public DateTime LastActiveTime { get; private set; } = DateTime.Now;

        /// <summary>
        /// 网络延迟（毫秒）。
        /// </summary>
        public ValueData<uint> GameDelay { get; } = new ValueData<uint>();

        public void Connect(string ip, int port)
        {
            m_Ip = ip;
            m_Port = port;
            m_LastConnectTime = DateTime.Now;
            DebugHandler.Log("[Tcp] connect " + ip + ":" + port);
            TcpPeer = new TcpPeer();
            TcpPeer.Connect(ip, port);
        }

        /// <summary>
        /// 加锁发送：等待回复的请求，回复到达时计算往返延迟。
        /// </summary>
        public void SendLockMsg(MsgBase msg)
        {
            DebugHandler.Log("[Tcp] send " + msg.Name);
            // A further lock send while one is pending keeps the earlier time, so the delay is
            // measured from the first request.
            if (TcpPeer.Send(msg) && m_LockSendTime == null)
            {
                m_LockSendTime = DateTime.Now;
            }
        }

        /// <summary>
        /// 回复服务器发来的请求。
        /// </summary>
        public void SendReplyMsg(MsgBase msg)
        {
            DebugHandler.Log("[Tcp] send " + msg.Name);
            TcpPeer.Send(msg);
        }

        public void StopAutoConnect()
        {
            m_AutoConnect = false;
        }

        /// <summary>
        /// 每帧调用：分发收到的消息，检查断线。
        /// </summary>
        public void Update()
        {
            MsgBase msg;
            while (TcpPeer.RecvQueue.TryDequeue(out msg))
            {
                LastActiveTime = DateTime.Now;
                if (m_LockSendTime != null)
                {
                    // Any received message ends the wait. For example, a send at 10.000 s and a
                    // receive at 10.120 s give 120 ms.
                    uint delay = (uint)(LastActiveTime - m_LockSendTime.Value).TotalMilliseconds;
                    m_LockSendTime = null;
                    // The delay is always measured, but it is published to GameDelay only while
                    // auto ping is on.
                    if (IsAutoPing)
                    {
                        GameDelay.SetValue(delay);
                    }
                }
                DebugHandler.Log("[Tcp] recv " + msg.Name);
                EventMsgPool.Fire(msg.Id, msg, null);
            }

            if (TcpPeer.State == TcpPeer.PeerState.Connected)
            {
                m_Alerted = false;
                // Pings only when nothing is pending and PingSeconds have passed since the last
                // ping, so pings do not overlap.
                if (IsAutoPing && m_LockSendTime == null && (DateTime.Now - m_LastPingTime).TotalSeconds >= PingSeconds)
                {
                    m_LastPingTime = DateTime.Now;
                    SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.ETC_GetTime_Req, new Msg.GetTime_Req()));
                }
            }
            else if (TcpPeer.State == TcpPeer.PeerState.Closed)
            {
                // Drops any pending measurement, since its reply cannot arrive on the closed
                // connection.
                m_LockSendTime = null;
                if (!m_Alerted && Act_AlertNet != null)
                {
                    m_Alerted = true;
                    Act_AlertNet();
                }
                // m_LastConnectTime is set by every Connect, so retries are counted from the
                // previous attempt rather than from the disconnect.
                if (m_AutoConnect && (DateTime.Now - m_LastConnectTime).TotalSeconds >= ReconnectSeconds)
                {
                    Connect(m_Ip, m_Port);
                }
            }
        }
    }
}
