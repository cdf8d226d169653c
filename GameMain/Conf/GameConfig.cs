// Replacement for the game's config: the fields of Assets/config.json.
namespace GameMain.Conf
{
    /// <summary>
    /// 游戏配置。
    /// </summary>
    public class GameConfig
    {
        /// <summary>客户端版本，随 Login_Req 发给服务器</summary>
        public string Game_Version;
        /// <summary>主服务器地址与 TCP 端口</summary>
        public string Server_Ip;
        public int Server_Port;
        /// <summary>房间服务器 UDP 端口</summary>
        public int Room_Port;
        /// <summary>热更新层的入口流程类名</summary>
        public string Entrance_Procedure;
        /// <summary>一局的时长（秒）</summary>
        public float Round_Seconds;
    }
}
