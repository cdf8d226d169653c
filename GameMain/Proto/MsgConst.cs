namespace GameMain.Msg
{
    // 与消息一起使用的常量和枚举。protoc 会改写这些值的拼写（Daiily_Gift → DaiilyGift），所以手写在这里，
    // 消息字段用 int32 装它们。

    /// <summary>
    /// 宝箱类型（GiftBox_Reward_Req.MGiftboxType）。
    /// </summary>
    public class GiftBoxType
    {
        public const int Daiily_Gift = 1;
    }

    /// <summary>
    /// 邮件类型（Mail_Msg.MMailType）。
    /// </summary>
    public class MailBase
    {
        public const int C_Type_Rank = 1;
    }

    /// <summary>
    /// 道具 id（Item_Msg.Id）：金币、钻石。
    /// </summary>
    public enum PropType
    {
        Gold = 100,
        Diamond = 101,
    }

    /// <summary>
    /// 道具种类（Prop_Row.prop_type）。
    /// </summary>
    public enum PropType_Type
    {
        Skin = 1,
    }

    /// <summary>
    /// 游戏类型（StartGame_Data.MGameType）。引导关 1、2 开局后换成对应的自定义局。
    /// </summary>
    public enum GameType
    {
        Guide_4 = 1,
        Guide_2 = 2,
        Custom_4 = 101,
        Custom_2 = 102,
    }

    /// <summary>
    /// 服务器类型（Procedure_Game.IServer_Type、CreateRoom_Req.MServerType）。
    /// </summary>
    public enum EnumSvrType
    {
        Main = 1,
        Room = 2,
    }

    /// <summary>
    /// 结算结果（MakeSettlement_Req.MResult；1 为正常）。
    /// </summary>
    public enum EnumGameResult
    {
        GetNotPair = 2,
    }

    /// <summary>
    /// 登录结果（Login_Res.MResult，负数为失败；-3 为服务器内部错误）。
    /// </summary>
    public enum EnumLoginResult
    {
        ErrPwd = -1,
        ErrVersion = -2,
    }

    /// <summary>
    /// 要求重新登录的原因（NeedLogin_Msg.MError）。
    /// </summary>
    public enum EnumNeedLogin
    {
        ErrAccount = 1,
    }

    /// <summary>
    /// 回放数据的上报原因（Procedure_Game.SendReplayData）。
    /// </summary>
    public enum EnumReplyErrorType
    {
        ClientError = 3,
    }
}
