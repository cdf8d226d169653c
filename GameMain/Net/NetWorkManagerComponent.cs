using GameFramework;
using GameMain.Net;

namespace GameMain
{
    /// <summary>
    /// 网络组件：主服务器 TCP 管理器与房间 KCP 管理器。GameEntry 启动时 Connect，每帧 Update。
    /// </summary>
    public class NetWorkManagerComponent : Singleton<NetWorkManagerComponent>
    {
        public TcpNetWorkManager TcpNetWorkManager { get; } = new TcpNetWorkManager();

        public KcpNetWorkManager KcpNetWorkManager { get; } = new KcpNetWorkManager();

        /// <summary>
        /// 连接主服务器（config.json 的 Server_Ip、Server_Port）。
        /// </summary>
        public void Connect(string ip, int port)
        {
            TcpNetWorkManager.Connect(ip, port);
        }

        /// <summary>
        /// 帧循环线程上分发两条连接收到的消息，并检查断线。
        /// </summary>
        public void Update()
        {
            TcpNetWorkManager.Update();
            KcpNetWorkManager.Update();
        }
    }
}
