namespace GameMain
{
    /// <summary>
    /// 本地事件编号（HotFixMain.EventMsgPool 的键）。
    /// </summary>
    public enum MyEnum : uint
    {
        /// <summary>登录按钮：热更层发送 Login_Req。</summary>
        SendLoginMsg = 1,
        /// <summary>对局结束，发送者为 GameOver_Data。</summary>
        Moudle_BattleEntityGenFinish = 2,
        GameOver = 3,
    }
}
