/*
 * Holds the client's copy of the player's server data, shared through SyncData.Instance. The user,
 * bag, mail and game-info messages sit in ValueData wrappers. CheckAllData reports readiness once
 * all four are set, the rank value has changed at least once and the next settle time is stored.
 * The prop, skin and currency methods read m_VBag_Msg.Value without a null check, so they need the
 * bag to have arrived. Skin and game-type ownership is worked out from skin props through the
 * GameCommon tables.
 */
using System;
using System.Collections.Generic;
using GameMain;
using GameMain.Msg;
using GameMain.Table;

namespace HotFix
{
    /// <summary>
    /// 与服务器同步的玩家数据：用户、背包、邮件、游戏信息、段位星数与时间。
    /// </summary>
    public class SyncData : TInstance<SyncData>
    {
        /// <summary>价格类型：1 金币，2 钻石</summary>
        private const int C_Price_Gold = 1;
        private const int C_Price_Diamond = 2;

        public ValueData<UserData_Msg> m_VUserData_Msg = new ValueData<UserData_Msg>();
        public ValueData<Bag_Msg> m_VBag_Msg = new ValueData<Bag_Msg>();
        public ValueData<Email_Msg> m_VEmail_Msg = new ValueData<Email_Msg>();
        public ValueData<GameInfo_Msg> m_VGameInfo_Msg = new ValueData<GameInfo_Msg>();
        /// <summary>段位星数</summary>
        public ValueData<int> m_IRank = new ValueData<int>();
        /// <summary>下次段位结算时间</summary>
        public DateTime m_NextRankSettleTime;
        /// <summary>服务器时间 - 本地时间</summary>
        public TimeSpan m_ServerTs;

        /// <summary>
        /// Becomes true the first time m_IRank raises Evt_ValueChange and is never reset here;
        /// CheckAllData relies on it because an int rank has no null state to test.
        /// </summary>
        private bool m_BRank;

        public SyncData()
        {
            m_IRank.Evt_ValueChange += (star) => m_BRank = true;
        }

        /// <summary>
        /// 登录后服务器推送的数据是否都已收到。
        /// </summary>
        public bool CheckAllData()
        {
            return m_VUserData_Msg.Value != null && m_VBag_Msg.Value != null && m_VEmail_Msg.Value != null
                && m_VGameInfo_Msg.Value != null && m_BRank && m_NextRankSettleTime != default(DateTime);
        }

        #region 道具
        /// <summary>
        /// 背包里的道具，没有返回 null。
        /// </summary>
        public Item_Msg GetProp(int propId)
        {
            // This is a linear scan; if an id appears twice, the first entry is returned.
            foreach (Item_Msg item in m_VBag_Msg.Value.LsItems)
            {
                if (item.Id == propId)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 设置道具数量，没有就加入背包。
        /// </summary>
        public void SetProp(int id, int nub)
        {
            Item_Msg item = GetProp(id);
            if (item == null)
            {
                item = new Item_Msg { Id = id };
                m_VBag_Msg.Value.LsItems.Add(item);
            }
            // The entry is changed in place without raising any event, and a count of 0 keeps the
            // entry with Nub 0.
            item.Nub = nub;
        }

        /// <summary>
        /// 某一种类（Prop_Row.prop_type：1 皮肤，2 头像，3 头像框）的道具。
        /// </summary>
        public List<Item_Msg> GetPropByType(int type)
        {
            List<Item_Msg> ls = new List<Item_Msg>();
            foreach (Item_Msg item in m_VBag_Msg.Value.LsItems)
            {
                Prop_Row row = GameCommon.Instance.GetPropById(item.Id);
                // Items that have no prop row are skipped rather than failing.
                if (row != null && row.prop_type == type)
                {
                    ls.Add(item);
                }
            }
            return ls;
        }
        #endregion

        #region 皮肤与游戏类型
        /// <summary>
        /// 拥有的某游戏类型的皮肤。
        /// </summary>
        public List<Skin_Row> GetSkinByGameType(int gametype)
        {
            List<Skin_Row> ls = new List<Skin_Row>();
            foreach (Item_Msg item in GetPropByType((int)PropType_Type.Skin))
            {
                // The prop row is not null-checked here because GetPropByType only returns items
                // that have one. Its link value is used as the skin id, and a missing skin row is
                // skipped.
                Skin_Row skin = GameCommon.Instance.Skin_Table.GetRowById(GameCommon.Instance.GetPropById(item.Id).link);
                if (skin != null && skin.gametype == gametype)
                {
                    ls.Add(skin);
                }
            }
            return ls;
        }

        /// <summary>
        /// 有这一游戏类型的皮肤即拥有该游戏。
        /// </summary>
        public bool HasGameType(int gametype)
        {
            return GetSkinByGameType(gametype).Count > 0;
        }

        /// <summary>
        /// 排位可选的游戏类型：拥有的类型（1..4）。
        /// </summary>
        public List<int> GetRankGameType()
        {
            List<int> ls = new List<int>();
            // Game types are fixed at 1 to 4; owning skins only for types 2 and 4 gives [2, 4].
            for (int gt = 1; gt <= 4; gt++)
            {
                if (HasGameType(gt))
                {
                    ls.Add(gt);
                }
            }
            return ls;
        }
        #endregion

        #region 货币
        public bool CanConsume(int pricetype, int price)
        {
            if (pricetype == C_Price_Gold)
            {
                // Equal amounts pass: Gold 100 with price 100 returns true.
                return m_VBag_Msg.Value.Gold >= price;
            }
            if (pricetype == C_Price_Diamond)
            {
                return m_VBag_Msg.Value.Diamond >= price;
            }
            // Any other price type returns false, so TryConsume refuses it as well.
            return false;
        }

        /// <summary>
        /// 够就扣除并返回 true（不通知，调用者自己 ValueChangeAct）。
        /// </summary>
        public bool TryConsume(int pricetype, int price)
        {
            if (!CanConsume(pricetype, price))
            {
                return false;
            }
            if (pricetype == C_Price_Gold)
            {
                m_VBag_Msg.Value.Gold -= price;
            }
            else
            {
                // Only price type 2 reaches this branch, since CanConsume has already rejected
                // every type other than 1 and 2.
                m_VBag_Msg.Value.Diamond -= price;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 每日宝箱一天一次：上次领取的 DayOfYear 不是今天才能领。
        /// </summary>
        public bool CanGetGiftBox(int type)
        {
            if (type != GiftBoxType.Daiily_Gift)
            {
                // Only the daily box is checked; every other type returns false.
                return false;
            }
            GiftBox box = m_VUserData_Msg.Value.MGiftBox;
            // A missing record counts as never claimed, so the result is true. A last claim on day
            // 45 with today on day 46 gives true, and a claim on the same day gives false.
            return box == null || box.MTDaliybox != DateTime.Now.DayOfYear;
        }
    }
}
