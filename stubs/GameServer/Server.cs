// 游戏服务器的替身：主服务器（TCP）和房间服务器（UDP，代替 KCP），只在 127.0.0.1。
// 对客户端发来的每个请求回复客户端监听的回复（m_result = 1，同名字段从请求复制），
// 玩家档案从 Data/ 的 JSON 读出并只在内存里修改，推送登录后的数据、匹配流程、房间流程和结算。
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using GameMain;
using GameMain.Msg;
using GameMain.Net;
using GameMain.LockStep.Matching;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace GameServer
{
    public class Server
    {
        #region 路由：请求 → 回复

        private class Route
        {
            public MessageDescriptor Req;
            public NetMsgEnum ReplyId;
            public MessageDescriptor Res;
        }

        private static Route R(MessageDescriptor req, NetMsgEnum replyId = 0, MessageDescriptor res = null)
        {
            return new Route { Req = req, ReplyId = replyId, Res = res };
        }

        private static readonly Dictionary<NetMsgEnum, Route> s_TcpRoutes = new Dictionary<NetMsgEnum, Route>
        {
            { NetMsgEnum.ETC_Login_Req, R(Login_Req.Descriptor, NetMsgEnum.Login_Res, Login_Res.Descriptor) },
            { NetMsgEnum.Login_Req, R(Login_Req.Descriptor, NetMsgEnum.Login_Res, Login_Res.Descriptor) },
            { NetMsgEnum.ETC_GetTime_Req, R(GetTime_Req.Descriptor, NetMsgEnum.GetTime_Res, GetTime_Res.Descriptor) },
            { NetMsgEnum.ETC_GetBag_Req, R(GetBag_Req.Descriptor, NetMsgEnum.GetBag_Res, GetBag_Res.Descriptor) },
            { NetMsgEnum.ETC_GetEmail_Req, R(GetEmail_Req.Descriptor, NetMsgEnum.GetEmail_Res, GetEmail_Res.Descriptor) },
            { NetMsgEnum.ETC_ReadEmail_Req, R(ReadEmail_Req.Descriptor, NetMsgEnum.ReadEmail_Res, ReadEmail_Res.Descriptor) },
            { NetMsgEnum.ETC_Get_GameInfo_Msg_Req, R(Get_GameInfo_Msg_Req.Descriptor, NetMsgEnum.Get_GameInfo_Msg_Res, Get_GameInfo_Msg_Res.Descriptor) },
            { NetMsgEnum.ETC_GetRankStar_Req, R(GetRankStar_Req.Descriptor, NetMsgEnum.GetRankStar_Res, GetRankStar_Res.Descriptor) },
            { NetMsgEnum.ETC_GetRankNextTime_Req, R(GetNextRankSettleTime_Req.Descriptor, NetMsgEnum.GetNextRankSettleTime_Res, GetNextRankSettleTime_Res.Descriptor) },
            { NetMsgEnum.CS_SetGuild_Req, R(SetGuild_Req.Descriptor, NetMsgEnum.SetGuild_Res, SetGuild_Res.Descriptor) },
            { NetMsgEnum.EnterMatching_Req, R(EnterMatching_Req.Descriptor, NetMsgEnum.EnterMatching_Res, EnterMatching_Res.Descriptor) },
            { NetMsgEnum.ExitMatching_Req, R(ExitMatching_Req.Descriptor, NetMsgEnum.ExitMatching_Res, ExitMatching_Res.Descriptor) },
            { NetMsgEnum.ConfirmMatching_Res, R(ConfirmMatching_Res.Descriptor) },
            { NetMsgEnum.GameOver_Req, R(GameOver_Req.Descriptor) },
            { NetMsgEnum.MakeSettlement_Res, R(MakeSettlement_Res.Descriptor) },
            { NetMsgEnum.Buy_Gold_Req, R(Buy_Gold_Req.Descriptor, NetMsgEnum.Buy_Gold_Leq, Buy_Gold_Res.Descriptor) },
            { NetMsgEnum.s2crPropshopbuyreq, R(Buy_Prop_Req.Descriptor, NetMsgEnum.s2crPropshopbuyres, Buy_Prop_Res.Descriptor) },
            { NetMsgEnum.Req_Get_Rank_Reward, R(GiftBox_Reward_Req.Descriptor, NetMsgEnum.Res_Get_Rank_Reward, GiftBox_Reward_Res.Descriptor) },
            { NetMsgEnum.ChangeHeadReq, R(ChangeHead_Req.Descriptor, NetMsgEnum.ChangeHeadRes, ChangeHead_Res.Descriptor) },
            { NetMsgEnum.ChangeNameReq, R(ChangeName_Req.Descriptor, NetMsgEnum.ChangeNameRes, ChangeName_Res.Descriptor) },
            { NetMsgEnum.CS_Gold, R(Set_Gold_Req.Descriptor, NetMsgEnum.SC_Gold, Set_Gold_Res.Descriptor) },
            { NetMsgEnum.CS_Set_Prop, R(Set_Prop_Req.Descriptor, NetMsgEnum.SC_Prop, Set_Prop_Res.Descriptor) },
            { NetMsgEnum.CS_Add_Mail, R(Add_Mail_Req.Descriptor, NetMsgEnum.SC_Add_Mail, Add_Mail_Res.Descriptor) },
            { NetMsgEnum.CS_Set_RankStar, R(Set_RankStar_Req.Descriptor, NetMsgEnum.SC_Set_RankStar, Set_RankStar_Res.Descriptor) },
            { NetMsgEnum.CS_SetDailyLimitMoney, R(SetDailyLimitMoney_Req.Descriptor, NetMsgEnum.SC_SetDailyLimitMoney, SetDailyLimitMoney_Res.Descriptor) },
            { NetMsgEnum.CS_SetUserGuide, R(SetUserGuide_Req.Descriptor, NetMsgEnum.SC_SetUserGuide, SetUserGuide_Res.Descriptor) },
            { NetMsgEnum.CS_SetGiftBox_Reward, R(SetGiftBox_Reward_Req.Descriptor, NetMsgEnum.SC_SetGiftBox_Reward, SetGiftBox_Reward_Res.Descriptor) },
        };

        private static readonly Dictionary<NetMsgEnum, Route> s_UdpRoutes = new Dictionary<NetMsgEnum, Route>
        {
            { NetMsgEnum.EnterRoom_Req, R(EnterRoom_Req.Descriptor, NetMsgEnum.EnterRoom_Res, EnterRoom_Res.Descriptor) },
            { NetMsgEnum.GameOver_Req, R(GameOver_Req.Descriptor, NetMsgEnum.Room_GameOver_Res, GameOver_Res.Descriptor) },
        };

        /// <summary>
        /// 新建回复：m_result = 1，其余与请求同名同类型的字段照抄。
        /// </summary>
        private static IMessage MakeReply(Route route, IMessage req)
        {
            IMessage res = route.Res.Parser.ParseFrom(ByteString.Empty);
            foreach (FieldDescriptor f in route.Res.Fields.InDeclarationOrder())
            {
                FieldDescriptor rf = route.Req.FindFieldByName(f.Name);
                if (f.Name == "m_result")
                {
                    f.Accessor.SetValue(res, 1);
                }
                else if (rf != null && rf.FieldType == f.FieldType && !f.IsRepeated && !rf.IsRepeated)
                {
                    f.Accessor.SetValue(res, rf.Accessor.GetValue(req));
                }
            }
            return res;
        }

        #endregion

        #region 玩家档案（Data/Player.json）与服务器数据（Data/Server.json）

        private UserData_Msg m_User;
        private Bag_Msg m_Bag;
        private Email_Msg m_Email;
        private GameInfo_Msg m_GameInfo;
        private int m_RankStars;
        private GamePlayerData m_Bot;
        private Box_Msg m_DailyBox;
        private MakeSettlement_Req m_SettleWin;
        private MakeSettlement_Req m_SettleLose;
        /// <summary>付费匹配（2 好友、3 排位）开房的金币；在主服务器上对局的游戏类型；
        /// 开房后多久之内报来的结束算客户端数据错误；机器人多久后离开房间（之后报来的结束算对方逃跑）；
        /// 确认匹配后多久开好房间。</summary>
        private int m_RoomPrice;
        private List<int> m_MainServerGameTypes = new List<int>();
        private double m_MinGameSeconds, m_BotEscapeSeconds, m_RoomSeconds;

        /// <summary>
        /// GameMain 的表（输出目录 Assets/Tables）：id → 行。
        /// </summary>
        private Dictionary<int, JsonElement> m_GoldShop_Table, m_PropShop_Table, m_Head_Table;

        private static Dictionary<int, JsonElement> ReadTable(string name)
        {
            Dictionary<int, JsonElement> rows = new Dictionary<int, JsonElement>();
            string path = Path.Combine(AppContext.BaseDirectory, "Assets", "Tables", name + ".json");
            foreach (JsonElement row in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateArray())
            {
                rows[row.GetProperty("id").GetInt32()] = row;
            }
            return rows;
        }

        private static int Field(Dictionary<int, JsonElement> table, int id, string field)
        {
            return table[id].GetProperty(field).GetInt32();
        }

        private static T Read<T>(JsonElement root, string key) where T : IMessage, new()
        {
            return JsonParser.Default.Parse<T>(root.GetProperty(key).GetRawText());
        }

        private void Load(string dataDir)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataDir, "Player.json"))))
            {
                m_User = Read<UserData_Msg>(doc.RootElement, "user");
                m_Bag = Read<Bag_Msg>(doc.RootElement, "bag");
                m_Email = Read<Email_Msg>(doc.RootElement, "email");
                m_GameInfo = Read<GameInfo_Msg>(doc.RootElement, "game_info");
                m_RankStars = doc.RootElement.GetProperty("rank_stars").GetInt32();
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataDir, "Server.json"))))
            {
                m_Bot = Read<GamePlayerData>(doc.RootElement, "bot");
                m_DailyBox = Read<Box_Msg>(doc.RootElement, "daily_box");
                m_SettleWin = Read<MakeSettlement_Req>(doc.RootElement, "settle_win");
                m_SettleLose = Read<MakeSettlement_Req>(doc.RootElement, "settle_lose");
                m_RoomPrice = doc.RootElement.GetProperty("room_price").GetInt32();
                foreach (JsonElement gt in doc.RootElement.GetProperty("main_server_game_types").EnumerateArray())
                {
                    m_MainServerGameTypes.Add(gt.GetInt32());
                }
                m_MinGameSeconds = doc.RootElement.GetProperty("min_game_seconds").GetDouble();
                m_BotEscapeSeconds = doc.RootElement.GetProperty("bot_escape_seconds").GetDouble();
                m_RoomSeconds = doc.RootElement.GetProperty("room_seconds").GetDouble();
            }
            m_GoldShop_Table = ReadTable("GoldShop_Table");
            m_PropShop_Table = ReadTable("PropShop_Table");
            m_Head_Table = ReadTable("Head_Table");
        }

        /// <summary>
        /// 道具入账：金币、钻石记在背包数值上，其余记在道具列表里。
        /// </summary>
        private void AddItem(int id, int nub)
        {
            if (id == (int)PropType.Gold)
            {
                m_Bag.Gold += nub;
            }
            else if (id == (int)PropType.Diamond)
            {
                m_Bag.Diamond += nub;
            }
            else
            {
                SetItem(id, GetItemNub(id) + nub);
            }
        }

        private int GetItemNub(int id)
        {
            foreach (Item_Msg item in m_Bag.LsItems)
            {
                if (item.Id == id)
                {
                    return item.Nub;
                }
            }
            return 0;
        }

        private void SetItem(int id, int nub)
        {
            for (int i = m_Bag.LsItems.Count - 1; i >= 0; i--)
            {
                if (m_Bag.LsItems[i].Id == id)
                {
                    m_Bag.LsItems.RemoveAt(i);
                }
            }
            if (nub > 0)
            {
                m_Bag.LsItems.Add(new Item_Msg { Id = id, Nub = nub });
            }
        }

        #endregion

        #region 启动与停止

        private readonly object m_Lock = new object();
        private TcpListener m_Listener;
        private UdpClient m_Udp;
        private int m_UdpPort;
        private volatile bool m_Running;
        private readonly List<Session> m_Sessions = new List<Session>();
        /// <summary>
        /// 最后登录的连接：结算推给它。
        /// </summary>
        private Session m_Player;
        private StartGame_Data m_StartGame_Data;
        private DateTime m_RoomTime;

        public void Start(int tcpPort, int udpPort, string dataDir)
        {
            Load(dataDir);
            m_UdpPort = udpPort;
            m_Running = true;
            m_Listener = new TcpListener(IPAddress.Loopback, tcpPort);
            m_Listener.Start();
            m_Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, udpPort));
            StartThread(AcceptLoop);
            StartThread(UdpLoop);
        }

        public void Stop()
        {
            m_Running = false;
            m_Listener.Stop();
            m_Udp.Close();
            lock (m_Lock)
            {
                foreach (Session s in m_Sessions)
                {
                    s.Client.Close();
                }
                m_Sessions.Clear();
            }
        }

        /// <summary>
        /// 向最后登录的玩家推送一条消息（服务器主动下发的通知，如要求重新登录）。
        /// </summary>
        public void Push(NetMsgEnum id, IMessage msg)
        {
            m_Player.Send(id, msg);
        }

        private static void StartThread(ThreadStart run)
        {
            Thread th = new Thread(run);
            th.IsBackground = true;
            th.Start();
        }

        private static void Log(string str)
        {
            Console.WriteLine("[Server] " + str);
        }

        #endregion

        #region TCP（主服务器）

        private class Session
        {
            public TcpClient Client;
            public NetworkStream Stream;
            /// <summary>
            /// 匹配流程的版本：退出匹配或再次匹配后，旧流程的推送作废。
            /// </summary>
            public int MatchVersion;

            public void Send(NetMsgEnum id, IMessage msg)
            {
                byte[] frame = MsgBase.CreateMsgBase(id, msg).Encode();
                try
                {
                    lock (this)
                    {
                        Stream.Write(frame, 0, frame.Length);
                    }
                    Log("tcp send " + id);
                }
                catch (Exception e)
                {
                    Log("tcp send " + id + " failed: " + e.Message);
                }
            }
        }

        private void AcceptLoop()
        {
            while (m_Running)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Session s = new Session { Client = client, Stream = client.GetStream() };
                lock (m_Lock)
                {
                    m_Sessions.Add(s);
                }
                Log("tcp connected " + client.Client.RemoteEndPoint);
                StartThread(() => SessionLoop(s));
            }
        }

        private void SessionLoop(Session s)
        {
            byte[] head = new byte[MsgBase.HeadSize];
            try
            {
                while (m_Running)
                {
                    s.Stream.ReadExactly(head, 0, head.Length);
                    int len = MsgBase.ReadLength(head);
                    byte[] body = new byte[len];
                    s.Stream.ReadExactly(body, 0, len);
                    OnTcpMsg(s, MsgBase.DecodeBody(body, len));
                }
            }
            catch (Exception e)
            {
                Log("tcp closed (" + e.Message + ")");
            }
            s.Client.Close();
            lock (m_Lock)
            {
                m_Sessions.Remove(s);
                if (m_Player == s)
                {
                    m_Player = null;
                }
            }
        }

        private void OnTcpMsg(Session s, MsgBase msg)
        {
            NetMsgEnum id = (NetMsgEnum)msg.Id;
            Log("tcp recv " + id);
            Route route;
            if (!s_TcpRoutes.TryGetValue(id, out route))
            {
                return;
            }
            IMessage req = route.Req.Parser.ParseFrom(msg.Data);
            IMessage res = route.Res == null ? null : MakeReply(route, req);
            lock (m_Lock)
            {
                try
                {
                    Apply(s, req, res);
                }
                catch (Exception e)
                {
                    // 请求里的 id 不在表里等：回复失败。
                    Log("tcp " + id + " failed: " + e.Message);
                    FieldDescriptor f = route.Res == null ? null : route.Res.FindFieldByName("m_result");
                    if (f != null)
                    {
                        f.Accessor.SetValue(res, -1);
                    }
                }
                if (res != null)
                {
                    s.Send(route.ReplyId, res);
                }
                AfterReply(s, req);
            }
        }

        /// <summary>
        /// 填回复里档案的内容，并把请求的修改记进档案。
        /// </summary>
        private void Apply(Session s, IMessage req, IMessage res)
        {
            switch (req)
            {
                case Login_Req r:
                    if (string.IsNullOrEmpty(m_User.Name))
                    {
                        m_User.Name = r.MAccount;
                    }
                    m_Player = s;
                    ((Login_Res)res).MUserDataMsg = m_User;
                    break;
                case GetTime_Req _:
                    ((GetTime_Res)res).MTime = DateTime.Now.Ticks;
                    break;
                case GetBag_Req _:
                    ((GetBag_Res)res).MBagMsg = m_Bag;
                    break;
                case GetEmail_Req _:
                    ((GetEmail_Res)res).MEmailMsg = m_Email;
                    break;
                case ReadEmail_Req r:
                    if (r.MIndex < 0 || r.MIndex >= m_Email.LsMails.Count)
                    {
                        ((ReadEmail_Res)res).MResult = -1;
                        break;
                    }
                    foreach (Item_Msg item in m_Email.LsMails[r.MIndex].ListItems)
                    {
                        AddItem(item.Id, item.Nub);
                    }
                    m_Email.LsMails.RemoveAt(r.MIndex);
                    break;
                case Get_GameInfo_Msg_Req _:
                    ((Get_GameInfo_Msg_Res)res).MGameInfoMsg = m_GameInfo;
                    break;
                case GetRankStar_Req _:
                    ((GetRankStar_Res)res).MStars = m_RankStars;
                    break;
                case GetNextRankSettleTime_Req _:
                    ((GetNextRankSettleTime_Res)res).MTime = NextRankSettleTime().Ticks;
                    break;
                case SetGuild_Req r:
                    m_User.BeginnerGd = r.BeginnerGd;
                    break;
                case ExitMatching_Req _:
                    s.MatchVersion++;
                    break;
                case GameOver_Req r:
                    Settle(r, GameOverResult());
                    break;
                case Buy_Gold_Req r:
                    if (Field(m_GoldShop_Table, r.MGoldshopId, "goldtype") == 2)
                    {
                        m_Bag.Diamond += Field(m_GoldShop_Table, r.MGoldshopId, "quantity");
                    }
                    else
                    {
                        m_Bag.Diamond -= Field(m_GoldShop_Table, r.MGoldshopId, "price");
                        m_Bag.Gold += Field(m_GoldShop_Table, r.MGoldshopId, "quantity");
                    }
                    break;
                case Buy_Prop_Req r:
                    int price = Field(m_PropShop_Table, r.MPropshopId, "price");
                    if (Field(m_PropShop_Table, r.MPropshopId, "pricetype") == 1)
                    {
                        m_Bag.Gold -= price;
                    }
                    else
                    {
                        m_Bag.Diamond -= price;
                    }
                    if (Field(m_PropShop_Table, r.MPropshopId, "goodstype") == 1)
                    {
                        AddItem(Field(m_PropShop_Table, r.MPropshopId, "link"), 1);
                    }
                    break;
                case ChangeHead_Req r:
                    if (Field(m_Head_Table, r.MHeadid, "headtype") == 1)
                    {
                        m_User.HeadIcon.Icon = r.MHeadid;
                    }
                    else
                    {
                        m_User.HeadIcon.Border = r.MHeadid;
                    }
                    break;
                case GiftBox_Reward_Req _:
                    ((GiftBox_Reward_Res)res).MBoxMsg = m_DailyBox;
                    m_User.MGiftBox.MTDaliybox = DateTime.Now.DayOfYear;
                    foreach (Item_Msg item in m_DailyBox.ListItems)
                    {
                        AddItem(item.Id, item.Nub);
                    }
                    break;
                case ChangeName_Req r:
                    int cost = m_User.RenameNub < 1 ? 0 : 200;
                    ((ChangeName_Res)res).MCost = cost;
                    m_Bag.Diamond -= cost;
                    m_User.RenameNub++;
                    m_User.Name = r.Name;
                    break;
                case Set_Gold_Req r:
                    if (r.MGoldType == 1)
                    {
                        m_Bag.Gold = r.MGoldNub;
                    }
                    else
                    {
                        m_Bag.Diamond = r.MGoldNub;
                    }
                    break;
                case Set_Prop_Req r:
                    SetItem(r.MPropId, r.MPropNub);
                    break;
                case Add_Mail_Req r:
                    m_Email.LsMails.Add(r.MMailMsg);
                    break;
                case Set_RankStar_Req r:
                    m_RankStars = r.MIstar;
                    break;
                case SetDailyLimitMoney_Req r:
                    m_User.MDailyLimitMoney.MMoney = r.MMoney;
                    break;
                case SetUserGuide_Req r:
                    m_User.BeginnerGd = r.MIguide;
                    break;
                case SetGiftBox_Reward_Req r:
                    m_User.MGiftBox = r.MGiftBox;
                    break;
            }
        }

        /// <summary>
        /// 回复之后的推送。
        /// </summary>
        private void AfterReply(Session s, IMessage req)
        {
            switch (req)
            {
                case Login_Req _:
                    s.Send(NetMsgEnum.GetBag_Res, new GetBag_Res { MResult = 1, MBagMsg = m_Bag });
                    s.Send(NetMsgEnum.GetEmail_Res, new GetEmail_Res { MResult = 1, MEmailMsg = m_Email });
                    s.Send(NetMsgEnum.GetRankStar_Res, new GetRankStar_Res { MStars = m_RankStars });
                    s.Send(NetMsgEnum.GetNextRankSettleTime_Res, new GetNextRankSettleTime_Res { MTime = NextRankSettleTime().Ticks });
                    s.Send(NetMsgEnum.Get_GameInfo_Msg_Res, new Get_GameInfo_Msg_Res { MGameInfoMsg = m_GameInfo });
                    break;
                case EnterMatching_Req r:
                    StartMatching(s, r);
                    break;
                case ReadEmail_Req _:
                    s.Send(NetMsgEnum.GetBag_Res, new GetBag_Res { MResult = 1, MBagMsg = m_Bag });
                    break;
            }
        }

        /// <summary>
        /// 下次段位结算：下周一 0 点。
        /// </summary>
        private static DateTime NextRankSettleTime()
        {
            DateTime day = DateTime.Today.AddDays(((int)DayOfWeek.Monday - (int)DateTime.Today.DayOfWeek + 7) % 7);
            return day > DateTime.Now ? day : day.AddDays(7);
        }

        #endregion

        #region 匹配、房间（UDP）、结算

        /// <summary>
        /// 匹配到档案里的机器人：稍后推 ConfirmMatching_Req，room_seconds 后再推 CreateRoom_Req（房间地址 + 双方开局数据）。
        /// 付费匹配而档案里的金币不够开房时 CreateRoom_Req 的结果为 -1；main_server_game_types 的游戏类型在主服务器上对局（服务器类型 1）。
        /// </summary>
        private void StartMatching(Session s, EnterMatching_Req req)
        {
            int version = ++s.MatchVersion;
            Task.Run(async () =>
            {
                await Task.Delay(1000);
                lock (m_Lock)
                {
                    if (s.MatchVersion != version || !m_Running)
                    {
                        return;
                    }
                    s.Send(NetMsgEnum.ConfirmMatching_Req, new ConfirmMatching_Req());
                }
                await Task.Delay(TimeSpan.FromSeconds(m_RoomSeconds));
                lock (m_Lock)
                {
                    if (s.MatchVersion != version || !m_Running)
                    {
                        return;
                    }
                    GamePlayerData me = new GamePlayerData
                    {
                        Id = m_User.Id,
                        Name = m_User.Name,
                        MIcon = m_User.HeadIcon.Icon,
                        MBorder = m_User.HeadIcon.Border,
                        MRank = m_RankStars,
                        MCamp = (int)CarmpType.CampA,
                        Skin = req.MSkin,
                        MType = GamePlayerData.Types.PlayerType.Human,
                    };
                    GamePlayerData bot = m_Bot.Clone();
                    bot.MCamp = (int)CarmpType.CampB;
                    bot.Skin = req.MSkin;
                    m_StartGame_Data = new StartGame_Data { MSeed = Environment.TickCount, MGameType = req.MGameType };
                    m_StartGame_Data.MLsGamePlayerData.Add(me);
                    m_StartGame_Data.MLsGamePlayerData.Add(bot);
                    bool paid = req.MMatchingType == (int)MatchingType.PK2V2 || req.MMatchingType == (int)MatchingType.PK3V3;
                    int result = paid && m_Bag.Gold < m_RoomPrice ? -1 : 1;
                    if (paid && result > 0)
                    {
                        m_Bag.Gold -= m_RoomPrice;
                    }
                    m_RoomTime = DateTime.Now;
                    s.Send(NetMsgEnum.CreateRoom_Req, new CreateRoom_Req
                    {
                        MResult = result,
                        MServerType = (int)(m_MainServerGameTypes.Contains(req.MGameType) ? EnumSvrType.Main : EnumSvrType.Room),
                        MStartGameData = m_StartGame_Data,
                        MIp = "127.0.0.1",
                        MPort = m_UdpPort.ToString(),
                    });
                }
            });
        }

        private void UdpLoop()
        {
            IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
            while (m_Running)
            {
                MsgBase msg;
                try
                {
                    msg = MsgBase.Decode(m_Udp.Receive(ref ep));
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (Exception)
                {
                    continue;
                }
                NetMsgEnum id = (NetMsgEnum)msg.Id;
                Log("udp recv " + id);
                if (msg.Id == KcpPeer.C_ConnectId)
                {
                    // KCP 连上：房间请客户端进房。
                    byte[] need = MsgBase.CreateMsgBase(NetMsgEnum.NeedEnterRoom_Req, new NeedEnterRoom_Req()).Encode();
                    m_Udp.Send(need, need.Length, ep);
                    Log("udp send " + NetMsgEnum.NeedEnterRoom_Req);
                    continue;
                }
                Route route;
                if (!s_UdpRoutes.TryGetValue(id, out route))
                {
                    continue;
                }
                IMessage req = route.Req.Parser.ParseFrom(msg.Data);
                IMessage res = MakeReply(route, req);
                lock (m_Lock)
                {
                    if (res is EnterRoom_Res enter)
                    {
                        enter.MRoomData = new RoomData();
                        enter.MStartGameData = m_StartGame_Data;
                    }
                    int over = req is GameOver_Req ? GameOverResult() : 1;
                    if (res is GameOver_Res gres)
                    {
                        gres.MResult = over;
                    }
                    byte[] frame = MsgBase.CreateMsgBase(route.ReplyId, res).Encode();
                    m_Udp.Send(frame, frame.Length, ep);
                    Log("udp send " + route.ReplyId);
                    if (req is GameOver_Req r && over != 3)
                    {
                        Settle(r, 1);
                    }
                }
            }
        }

        /// <summary>
        /// 对局结束的结果：开房后 min_game_seconds 之内报来为 3（客户端数据错误），bot_escape_seconds 之后为 2（对方逃跑），否则 1。
        /// </summary>
        private int GameOverResult()
        {
            double t = (DateTime.Now - m_RoomTime).TotalSeconds;
            return t < m_MinGameSeconds ? 3 : t > m_BotEscapeSeconds ? 2 : 1;
        }

        /// <summary>
        /// 结算：按玩家在 GameOver_Data 里的胜负取 Server.json 的结算，记进档案，经 TCP 推 MakeSettlement_Req；
        /// 数据错误（result 3）时推结果为 -1 的结算，档案不变。
        /// </summary>
        private void Settle(GameOver_Req req, int result)
        {
            if (result == 3)
            {
                m_Player?.Send(NetMsgEnum.MakeSettlement_Req, new MakeSettlement_Req { MResult = -1 });
                return;
            }
            bool win = false;
            if (req.MGameOverData != null)
            {
                foreach (GameOverPlayerData p in req.MGameOverData.MLsGameOverPlayerData)
                {
                    if (p.Id == m_User.Id)
                    {
                        win = p.MGameResult == EGame_Result.Victory;
                    }
                }
            }
            MakeSettlement_Req settle = (win ? m_SettleWin : m_SettleLose).Clone();
            m_Bag.Gold += settle.MGold;
            m_User.MDailyLimitMoney.MMoney += settle.MGold;
            m_RankStars += settle.MStars;
            if (m_Player != null)
            {
                m_Player.Send(NetMsgEnum.MakeSettlement_Req, settle);
            }
        }

        #endregion
    }
}
