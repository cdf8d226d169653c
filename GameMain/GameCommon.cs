// Replacement for the game's GameCommon: table look-ups, defaults, names, sprites and colours shared by the windows.
using System.Collections.Generic;
using GameFramework;
using GameMain.Msg;
using GameMain.Table;
using Spine.Unity;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 公共数据：只读表格与资源。有公开的无参构造，热更新层的 TInstance&lt;GameCommon&gt; 另建一个实例，无妨。
    /// </summary>
    public class GameCommon : Singleton<GameCommon>
    {
        /// <summary>名字最长字数</summary>
        private const int C_Name_MaxLength = 12;

        /// <summary>
        /// Pool for GetRndName; Next(Length) yields an index from 0 to Length minus 1, so any of
        /// the six entries may be returned.
        /// </summary>
        private static readonly string[] s_RndNames =
        {
            "Happy Fish", "Brave Cat", "Lazy Frog", "Quick Fox", "Sleepy Bear", "Clever Owl",
        };

        /// <summary>
        /// Static, so every GameCommon instance draws names from one shared sequence.
        /// </summary>
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>
        /// Built on first read and then kept, so it reflects the tables as loaded at that moment; a
        /// later TableManagerComponent.Load does not refresh it.
        /// </summary>
        private List<Skin_TbInfo> m_Ls_AllShopSkin;

        #region 表格

        /// <summary>
        /// Tables are keyed by class name; the as cast gives null when the stored table is of
        /// another type.
        /// </summary>
        private static T GetTable<T>() where T : class
        {
            return TableManagerComponent.Instance.TableManager.Dict_Table[typeof(T).Name] as T;
        }

        /// <summary>
        /// Each table property looks the table up again on every read, so a reloaded TableManager
        /// is picked up at once.
        /// </summary>
        public Text_Table Text_Table
        {
            get { return GetTable<Text_Table>(); }
        }

        public Skin_Table Skin_Table
        {
            get { return GetTable<Skin_Table>(); }
        }

        public Prop_Table Prop_Table
        {
            get { return GetTable<Prop_Table>(); }
        }

        public Gift_Table Gift_Table
        {
            get { return GetTable<Gift_Table>(); }
        }

        public GoldShop_Table GoldShop_Table
        {
            get { return GetTable<GoldShop_Table>(); }
        }

        public PropShop_Table PropShop_Table
        {
            get { return GetTable<PropShop_Table>(); }
        }

        public Head_Table Head_Table
        {
            get { return GetTable<Head_Table>(); }
        }

        /// <summary>
        /// 商店出售的全部皮肤：商店行 → 道具行（prop_type 1）→ 皮肤行。
        /// </summary>
        public List<Skin_TbInfo> Ls_AllShopSkin
        {
            get
            {
                if (m_Ls_AllShopSkin == null)
                {
                    m_Ls_AllShopSkin = new List<Skin_TbInfo>();
                    foreach (PropShop_Row psr in PropShop_Table.Ls_Row)
                    {
                        // Only shop rows with goodstype 1 link to a prop; other goods types are
                        // skipped without a lookup.
                        Prop_Row pr = psr.goodstype == 1 ? GetPropById(psr.link) : null;
                        if (pr != null && pr.prop_type == (int)PropType_Type.Skin)
                        {
                            Skin_TbInfo info = new Skin_TbInfo();
                            // The prop's link holds the skin id; the list keeps the order of the
                            // PropShop_Table rows.
                            info.m_Skin_Row = Skin_Table.GetRowById(pr.link);
                            info.m_Prop_Row = pr;
                            info.m_PropShop_Row = psr;
                            m_Ls_AllShopSkin.Add(info);
                        }
                    }
                }
                return m_Ls_AllShopSkin;
            }
        }

        public List<Skin_TbInfo> GetShopSkin_ByGameType(int gametype)
        {
            // FindAll returns a new list, which is empty when no shop skin has that game type.
            return Ls_AllShopSkin.FindAll(info => info.m_Skin_Row.gametype == gametype);
        }

        public Prop_Row GetPropById(int id)
        {
            return Prop_Table.GetRowById(id);
        }

        /// <summary>
        /// 头像或头像框（Head_Row id）对应的道具行。
        /// </summary>
        public Prop_Row GetPropByHeadId(int headid)
        {
            // Returns the first prop of type 2 or 3, in table order, whose link equals headid, or
            // null when none matches.
            return Prop_Table.Ls_Row.Find(pr => (pr.prop_type == 2 || pr.prop_type == 3) && pr.link == headid);
        }

        /// <summary>
        /// 星数所在段位：起始星数不大于它的最后一行（表按 star 升序）；低于第一行时为第一行。
        /// </summary>
        public Rank_Row GetRankRowByStar(int star)
        {
            List<Rank_Row> ls = GetTable<Rank_Table>().Ls_Row;
            // Starts at the first row so stars below every threshold still get a rank; an empty
            // table throws here.
            Rank_Row rank = ls[0];
            foreach (Rank_Row row in ls)
            {
                // With rows at 0, 10 and 30 stars, star 15 passes 0 and 10 but not 30, so the row
                // at 10 is returned; the whole list is scanned, so the result relies on ascending
                // order.
                if (star >= row.star)
                {
                    rank = row;
                }
            }
            return rank;
        }

        #endregion

        #region 默认值

        /// <summary>
        /// 游戏类型的默认皮肤：皮肤表中该类型的第一行。
        /// </summary>
        public Skin_Row GetDefaultSkin(int gametype)
        {
            // Null when the skin table has no row for that game type.
            return Skin_Table.Ls_Row.Find(row => row.gametype == gametype);
        }

        public int GetDefaultBorder()
        {
            // First entry of the border list; an empty list throws.
            return Head_Table.Ls_Head_Border[0].id;
        }

        public int GetDefaultHeadIcon()
        {
            return Head_Table.Ls_Head_Icon[0].id;
        }

        /// <summary>休闲匹配</summary>
        public int GetDefaultMatchingType()
        {
            return 1;
        }

        /// <summary>好友房默认没有密码</summary>
        public string GetDefaultPwd()
        {
            return string.Empty;
        }

        public int GetDefaultGameType()
        {
            return 1;
        }

        #endregion

        #region 名字

        public string GetRndName()
        {
            return s_RndNames[s_Random.Next(s_RndNames.Length)];
        }

        /// <summary>游戏类型名：文本 100 + 类型</summary>
        public string GetSmallGameName(int gametype)
        {
            // For example, gametype 2 reads text 102.
            return Text_Table.GetText(100 + gametype);
        }

        /// <summary>匹配类型名：文本 110 + 类型</summary>
        public string GetMatchingName(int matchingtype)
        {
            // For example, matching type 1 reads text 111.
            return Text_Table.GetText(110 + matchingtype);
        }

        /// <summary>
        /// 名字检查：-1 为空，-2 过长或含字母、数字、下划线以外的字符，0 可用。
        /// </summary>
        public int CanUseName(string name)
        {
            // Names of only whitespace count as empty and return -1.
            if (string.IsNullOrWhiteSpace(name))
            {
                return -1;
            }
            // Length counts UTF-16 code units, so a 13-character name returns -2.
            if (name.Length > C_Name_MaxLength)
            {
                return -2;
            }
            foreach (char c in name)
            {
                // char.IsLetterOrDigit accepts any Unicode letter or digit, so CJK characters
                // pass, while a space or hyphen returns -2.
                if (!char.IsLetterOrDigit(c) && c != '_')
                {
                    return -2;
                }
            }
            return 0;
        }

        #endregion

        #region 资源

        public Sprite GetSprite(int id)
        {
            // An unknown id logs an error and returns null; an id whose file is missing gives a
            // blank placeholder sprite named after its path.
            return ResourcesManagerComponent.Instance.ResourcesManagerMoudle.LoadAssetById<Sprite>(id);
        }

        /// <summary>价格类型图标：1 金币，2 钻石</summary>
        public Sprite GetSpriteByPriceType(int pricetype)
        {
            // Any price type other than 1 shows the diamond icon.
            return GetSprite(GetPropById(pricetype == 1 ? (int)PropType.Gold : (int)PropType.Diamond).picid);
        }

        /// <summary>游戏图标：sprite 7100 + 类型</summary>
        public Sprite GetGameLogo(int gametype)
        {
            // For example, gametype 3 loads sprite 7103.
            return GetSprite(7100 + gametype);
        }

        /// <summary>游戏名图片：sprite 7110 + 类型</summary>
        public Sprite GetGameName2(int gametype)
        {
            return GetSprite(7110 + gametype);
        }

        /// <summary>
        /// 头像（Head_Row id）的图片，没有该头像时为 null。
        /// </summary>
        public Sprite GetHeadSprite(int headid)
        {
            Head_Row row = Head_Table.GetRowById(headid);
            if (row == null)
            {
                DebugHandler.LogError("No head " + headid);
                return null;
            }
            return GetSprite(row.picid);
        }

        /// <summary>全部头像的图片</summary>
        public Sprite[] GetHeadSprites()
        {
            // Covers icons only, not borders, in Ls_Head_Icon order; an entry is null where
            // GetSprite returns null.
            return Head_Table.Ls_Head_Icon.ConvertAll(row => GetSprite(row.picid)).ToArray();
        }

        /// <summary>段位名的颜色</summary>
        public Color GetColorByRank(Rank_Row rr)
        {
            // Ids 1 to 5 each get a fixed colour; any other id, including 0, falls to the default
            // colour.
            switch (rr.id)
            {
                case 1: return new Color(0.6f, 0.6f, 0.6f);
                case 2: return new Color(0.8f, 0.5f, 0.2f);
                case 3: return new Color(0.75f, 0.75f, 0.85f);
                case 4: return new Color(1f, 0.84f, 0f);
                case 5: return new Color(0.4f, 0.8f, 1f);
                default: return new Color(0.8f, 0.3f, 1f);
            }
        }

        /// <summary>段位动画（Rank_Row.pic）</summary>
        public SkeletonDataAsset GetSklDataAsset(int pic)
        {
            return ResourcesManagerComponent.Instance.ResourcesManagerMoudle.LoadAssetById<SkeletonDataAsset>(pic);
        }

        #endregion
    }
}
