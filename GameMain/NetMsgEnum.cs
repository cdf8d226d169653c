/*
 * Assigns the numeric id written after the length field of every frame. Both connection managers
 * use this id as the EventMsgPool key when firing received messages, and MsgBase.Name casts it
 * back through this enum for log lines. Each feature takes its own block of a hundred, starting at
 * 1001.
 */
namespace GameMain
{
    /// <summary>
    /// 网络消息编号：每帧 [长度][编号][protobuf] 中的编号。请求和回复的编号各不相同。
    /// </summary>
    public enum NetMsgEnum : uint
    {
        #region 登录、时间（主服务器 TCP）
        ETC_Login_Req = 1001,
        Login_Req = 1002,
        Login_Res = 1003,
        NeedLogin_Msg = 1004,
        /// <summary>
        /// TcpNetWorkManager sends this automatically while IsAutoPing is on. The next message
        /// received, whatever its id, ends the delay measurement.
        /// </summary>
        ETC_GetTime_Req = 1005,
        GetTime_Res = 1006,
        #endregion

        #region 背包、邮件、游戏信息、段位、引导
        ETC_GetBag_Req = 1101,
        GetBag_Res = 1102,
        ETC_GetEmail_Req = 1103,
        GetEmail_Res = 1104,
        ETC_ReadEmail_Req = 1105,
        ReadEmail_Res = 1106,
        ETC_Get_GameInfo_Msg_Req = 1107,
        Get_GameInfo_Msg_Res = 1108,
        ETC_GetRankStar_Req = 1109,
        GetRankStar_Res = 1110,
        ETC_GetRankNextTime_Req = 1111,
        GetNextRankSettleTime_Res = 1112,
        CS_SetGuild_Req = 1113,
        SetGuild_Res = 1114,
        #endregion

        #region 匹配（TCP）
        EnterMatching_Req = 1201,
        EnterMatching_Res = 1202,
        ExitMatching_Req = 1203,
        ExitMatching_Res = 1204,
        ConfirmMatching_Req = 1205,
        ConfirmMatching_Res = 1206,
        CreateRoom_Req = 1207,
        #endregion

        #region 房间（KCP）与结算
        /// <summary>
        /// Values must stay unique across the whole enum, because both connections share it and
        /// Name maps any received id through it. An id missing from the enum logs as its bare
        /// number.
        /// </summary>
        NeedEnterRoom_Req = 1301,
        EnterRoom_Req = 1302,
        EnterRoom_Res = 1303,
        GameOver_Req = 1304,
        Room_GameOver_Res = 1305,
        MakeSettlement_Req = 1306,
        MakeSettlement_Res = 1307,
        SendReplayData_Res = 1308,
        #endregion

        #region 商店、宝箱、头像、改名
        Buy_Gold_Req = 1401,
        Buy_Gold_Leq = 1402,
        s2crPropshopbuyreq = 1403,
        s2crPropshopbuyres = 1404,
        Req_Get_Rank_Reward = 1405,
        Res_Get_Rank_Reward = 1406,
        ChangeHeadReq = 1407,
        ChangeHeadRes = 1408,
        ChangeNameReq = 1409,
        ChangeNameRes = 1410,
        #endregion

        #region GM 工具
        CS_Gold = 1501,
        SC_Gold = 1502,
        CS_Set_Prop = 1503,
        SC_Prop = 1504,
        CS_Add_Mail = 1505,
        SC_Add_Mail = 1506,
        CS_Set_RankStar = 1507,
        SC_Set_RankStar = 1508,
        CS_SetDailyLimitMoney = 1509,
        SC_SetDailyLimitMoney = 1510,
        CS_SetUserGuide = 1511,
        SC_SetUserGuide = 1512,
        CS_SetGiftBox_Reward = 1513,
        SC_SetGiftBox_Reward = 1514,
        #endregion
    }
}
