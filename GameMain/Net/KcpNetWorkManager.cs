/*
 * Owns the room-server UDP peer and turns its receive queue into events. StartConnect closes any
 * previous session before opening a new one. Update, called each frame, drains every queued
 * message and fires it on EventMsgPool, keyed by message id.
 */
using GameFramework;

namespace GameMain.Net
{
    /// <summary>
    /// 房间服务器 KCP 管理器：连接房间、在帧循环线程上把收到的消息分发到 EventMsgPool。
    /// </summary>
    public class KcpNetWorkManager
    {
        public KcpPeer KcpPeer { get; } = new KcpPeer();

        public EventPool<MsgBase, object> EventMsgPool { get; } = new EventPool<MsgBase, object>();

        public void StartConnect(string ip, int port, string uid)
        {
            DebugHandler.Log("[Kcp] connect " + ip + ":" + port + " uid " + uid);
            KcpPeer.Close();
            KcpPeer.Connect(ip, port, uid);
        }

        public void DisConnect()
        {
            DebugHandler.Log("[Kcp] disconnect");
            KcpPeer.Close();
        }

        /// <summary>
        /// 每帧调用：分发收到的消息。
        /// </summary>
        public void Update()
        {
            MsgBase msg;
            while (KcpPeer.RecvQueue.TryDequeue(out msg))
            {
                DebugHandler.Log("[Kcp] recv " + msg.Name);
                EventMsgPool.Fire(msg.Id, msg, null);
            }
        }
    }
}
