/*
 * Runs the end-of-match screen in two stages: an optional rank panel (m_go_rank) that animates the
 * medal and stars, then the reward panel (m_go_ban) that shows both players, their stamps, the
 * result sound and the gold count. SetReward enters through CheckRankStar. When the star change is
 * zero, CheckRankStar goes straight to CheckReward. Otherwise it caches its three arguments and
 * plays the rank animation, which ends by setting m_bCanClose_Zhanshi. Only then does the
 * background button hide the rank panel and call CheckReward with the cached data. OnInitUI must
 * run first, because every later method uses the objects it binds.
 */
using DG.Tweening;
using Coffee.UIExtensions;
using GameFramework;
using GameMain;
using GameMain.Table;
using GameMain.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Msg = GameMain.Msg;
using Table = GameMain.Table;

namespace HotFix
{
    public class JieSuan_Window : UIWindowBase
    {
        #region Help
        /// <summary>
        /// Wraps one player column; SetGpData fills the head icon, border, rank badge and name from
        /// one GamePlayerData.
        /// </summary>
        public class SettlementItem
        {
            public GameObject m_go;
            public UIHead m_uihead;
            public UIRank m_uirank;
            public Text m_text_name;
            public SettlementItem(GameObject go)
            {
                m_go = go;
                m_uihead = new UIHead(go);
                m_uirank = new UIRank(go.FindChild("go_rank"));
                m_text_name = m_go.GetComponentInChildren<Text>("text_name");
            }
            public void SetGpData(Msg.GamePlayerData gpd)
            {
                m_uihead.SetHeadIcon(gpd.MIcon);
                m_uihead.SetBorder(gpd.MBorder);
                // The rank row is looked up from the player's star total MRank through GameCommon.
                Table.Rank_Row rowRank = TInstance<GameCommon>.Instance.GetRankRowByStar(gpd.MRank);
                m_uirank.SetData(rowRank);
                m_text_name.text = gpd.Name;
            }
        }
        /// <summary>
        /// Result stamp for one player: the ring is the Image on the stamp object itself, and the
        /// lettering is the child image img_zi.
        /// </summary>
        public class YinZhangItem
        {
            public GameObject m_go;
            public UIEft_Cutoff m_eft_quan;
            public Image m_img_quan;
            public Image m_img_zi;
            public YinZhangItem(GameObject go)
            {
                m_go = go;
                m_eft_quan = m_go.GetComponent<UIEft_Cutoff>();
                m_img_quan = m_go.GetComponent<Image>();
                m_img_zi = m_go.GetComponentInChildren<Image>("img_zi");
            }
            /// <summary>
            /// The ring sprite is reset to the default at the start of every call, so a ring
            /// swapped by an earlier Fail or Over call does not carry over. Victory gets one
            /// lettering sprite, Fail and Over share a second lettering and a different ring, and
            /// any other result gets a third lettering with the default ring.
            /// </summary>
            public void SetData(Msg.EGame_Result _Result)
            {
                m_img_quan.sprite = TInstance<GameCommon>.Instance.GetSprite(4001);
                if (_Result == Msg.EGame_Result.Victory)
                {
                    m_img_zi.sprite = TInstance<GameCommon>.Instance.GetSprite(7005);
                    return;
                }
                if (_Result == Msg.EGame_Result.Fail || _Result == Msg.EGame_Result.Over)
                {
                    m_img_zi.sprite = TInstance<GameCommon>.Instance.GetSprite(7003);
                    m_img_quan.sprite = TInstance<GameCommon>.Instance.GetSprite(4000);
                    return;
                }
                else
                {
                    m_img_zi.sprite = TInstance<GameCommon>.Instance.GetSprite(7004);
                }
            }
            public void Hide()
            {

            }
            public void AppearAct()
            {

            }
        }
        /// <summary>
        /// Single-star display, chosen by SetRankStarDisplay when the rank row's medals value is 0.
        /// </summary>
        public class Star1_Item
        {
            public Animator m_Ator1;
            public GameObject m_go;
            int m_nubstar;
            public Star1_Item(GameObject go)
            {
                m_go = go;
                m_Ator1 = m_go.GetComponentInChildren<Animator>("img_star");
                m_nubstar = 0;
            }
            /// <summary>
            /// Lit only for a positive count: SetLiang(1) lights the star, while SetLiang(0) or
            /// SetLiang(-1) turns it off through the "liang" animator bool.
            /// </summary>
            public void SetLiang(int nub)
            {
                m_nubstar = nub;
                if (m_nubstar > 0)
                {
                    SetLiang(true);
                }
                else
                {
                    SetLiang(false);
                }
            }
            void SetLiang(bool b)
            {
                m_Ator1.SetBool("liang", b);
            }
        }
        /// <summary>
        /// Five-star display; the animators come from children img_star1 to img_star5, stored in
        /// order so list index i drives img_star(i+1).
        /// </summary>
        public class Star5_Item
        {
            public List<Animator> Ls_Ators;
            public GameObject m_go;
            int m_nubstar;
            public Star5_Item(GameObject go)
            {
                m_go = go;
                Ls_Ators = new List<Animator>();
                for (int i = 1; i <= 5; i++)
                {
                    Animator at_now = m_go.GetComponentInChildren<Animator>("img_star" + i);
                    Ls_Ators.Add(at_now);
                }
                m_nubstar = 0;
            }
            public void SetLiang5(int nub)
            {
                // Math.Abs makes a negative count light as many stars as a positive one, so -3
                // lights three stars.
                m_nubstar = Math.Abs(nub);
                for (int i = 0; i < Ls_Ators.Count; i++)
                {
                    // Star index i lights when i < count. A count of 0 lights none and a count of
                    // 2 lights two; a count of 5 or more lights all five.
                    if (i < m_nubstar)
                    {
                        Ls_Ators[i].SetBool("liang", true);
                    }
                    else
                    {
                        Ls_Ators[i].SetBool("liang", false);
                    }
                }
            }
        }
        /// <summary>
        /// One star plus a numeric counter, used when the rank row's medals value is 4 or -4.
        /// </summary>
        public class StarN_Item
        {
            public Animator m_AtorN;
            public GameObject m_go;
            public Text m_text_nub;
            int m_nubstar;
            public Animator m_AtorNub;
            public StarN_Item(GameObject go)
            {
                m_go = go;
                m_AtorN = m_go.GetComponentInChildren<Animator>("img_star");
                m_text_nub = m_go.GetComponentInChildren<Text>("text_nub");
                m_AtorNub = m_go.GetComponentInChildren<Animator>("text_nub");
            }
            /// <summary>
            /// Sets the star and counter at once, with no animation; the counter text is table text
            /// 9 followed by the number.
            /// </summary>
            public void SetLiangN(int nubstar)
            {
                SetLiang(true);
                m_text_nub.gameObject.SetActive(true);
                m_nubstar = nubstar;
                m_text_nub.text = TInstance<GameCommon>.Instance.Text_Table.GetText(9) + m_nubstar;
            }
            /// <summary>
            /// The number is stored before the sequence starts, and the callback reads the field
            /// when it fires 0.3 s after the "change" trigger. The new text therefore appears
            /// partway through the animation, and a second call within that time shows the latest
            /// number.
            /// </summary>
            public void SetiangAct(int nubstar)
            {
                m_nubstar = nubstar;
                m_AtorNub.SetTrigger("change");
                var seq = DOTween.Sequence();
                seq.AppendInterval(0.3f);
                seq.AppendCallback(() => { m_text_nub.text = TInstance<GameCommon>.Instance.Text_Table.GetText(9) + m_nubstar; });
            }
            void SetLiang(bool b)
            {
                m_AtorN.SetBool("liang", b);
            }
        }
        #endregion

        #region UI组件
        SettlementItem m_SettlementItem1;
        SettlementItem m_SettlementItem2;
        YinZhangItem m_yinzhang1;
        YinZhangItem m_yinzhang2;
        public Button m_bt_confirm;
        public Button m_bt_fenxiang;
        public Button m_bt_bk;
        /// <summary>
        /// The "appear" integer on this animator is set to 0 when gold was earned and to 1 when it
        /// was not (see CheckReward).
        /// </summary>
        Animator m_Ator_Gold;
        Animator m_Ator_JieSuan;
        Text m_text_gold_upper;
        Text m_text_gold;
        Image m_img_gold;
        #endregion

        #region GameObject
        /// <summary>
        /// Current value driven by the gold count tween; CheckReward resets it to 0 before each
        /// count.
        /// </summary>
        int m_Igold;
        GameObject m_go_ban;
        #endregion

        #region 星级
        public int Istar_before = 0;
        public int Istar_now = 1;
        #endregion
        /// <summary>
        /// Binds the rank and reward panels by child name and wires the three buttons. The rank
        /// panel is found under img_rank and the reward objects under img_ban, while the background
        /// button comes from the window root.
        /// </summary>
        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            m_go_ban = FindGameObject("img_ban");
            m_Igold = 0;
            m_go_rank = FindGameObject("img_rank");
            m_go_stars = m_go_rank.FindChild("go_stars");
            GameObject go_star1 = m_go_stars.FindChild("star_1");
            m_star1 = new Star1_Item(go_star1);
            GameObject go_star5 = m_go_stars.FindChild("star_5");
            m_star5 = new Star5_Item(go_star5);
            GameObject go_starn = m_go_stars.FindChild("star_n");
            m_starN = new StarN_Item(go_starn);
            m_Medal_Zhanshi = m_go_rank.GetComponentInChildren<MedalsAnim>("img_zhanshi");
            m_part_Zhanshi = m_Medal_Zhanshi.gameObject.FindChild("part_zhanshi");
            m_text_Zhanshi = m_go_rank.gameObject.GetComponentInChildren<Text>("text_name");
            m_text_Zhanshi_Te = m_text_Zhanshi.GetComponent<UITransitionEffect>();
            m_bt_bk = UIGo.GetComponentInChildren<Button>("img_bk");
            m_bt_bk.onClick.AddListener(() =>
             {
                 // The flag is cleared before switching panels, so further background clicks
                 // cannot run CheckReward again until CheckRankStar arms the flag once more.
                 if (m_bCanClose_Zhanshi)
                 {
                     m_bCanClose_Zhanshi = false;
                     m_go_ban.SetActive(true);
                     m_go_rank.SetActive(false);
                     // Uses the arguments cached by CheckRankStar, because the click handler has
                     // no access to the original call.
                     CheckReward(cache_requst, cache_start_gameData, cache_go_data);
                 }
             });
            GameObject go1 = m_go_ban.FindChild("cv1");
            m_SettlementItem1 = new SettlementItem(go1);//左栏结算
            GameObject go2 = m_go_ban.FindChild("cv2");
            m_SettlementItem2 = new SettlementItem(go2);//右栏结算
            m_Ator_Gold = m_go_ban.GetComponentInChildren<Animator>("img_jiangli");
            m_Ator_JieSuan = m_go_ban.GetComponent<Animator>();
            m_text_gold = m_go_ban.GetComponentInChildren<Text>("img_jiangli/text_gold");
            m_img_gold = m_go_ban.GetComponentInChildren<Image>("img_jiangli/img_gold");
            m_text_gold_upper = m_go_ban.GetComponentInChildren<Text>("img_jiangli/text_gold_upper");
            GameObject go3 = m_go_ban.FindChild("img_yinzhang1");
            m_yinzhang1 = new YinZhangItem(go3);
            GameObject go4 = m_go_ban.FindChild("img_yinzhang2");//右栏印章
            m_yinzhang2 = new YinZhangItem(go4);
            m_bt_confirm = m_go_ban.GetComponentInChildren<Button>("bt_confirm");
            // Plays the click sound, closes this window and returns to the main menu.
            m_bt_confirm.onClick.AddListener(() =>
            {
                PlayAniu1_2_Sound();
                Close();
                TInstance<HotFixCommon>.Instance.ChangeGameToMainMenu();
            });
            m_bt_fenxiang = m_go_ban.GetComponentInChildren<Button>("bt_fenxiang");
            // Runs the same three steps as the confirm button.
            m_bt_fenxiang.onClick.AddListener(() =>
            {
                PlayAniu1_2_Sound();
                Close();
                TInstance<HotFixCommon>.Instance.ChangeGameToMainMenu();
            });
        }

        #region 展示玩家等级
        GameObject m_go_rank;
        GameObject m_go_stars;
        Star1_Item m_star1;
        Star5_Item m_star5;
        StarN_Item m_starN;
        MedalsAnim m_Medal_Zhanshi;
        GameObject m_part_Zhanshi;
        /// <summary>
        /// Gates the background click; it stays false until the rank animation sequence has
        /// finished.
        /// </summary>
        bool m_bCanClose_Zhanshi = false;
        Text m_text_Zhanshi;
        UITransitionEffect m_text_Zhanshi_Te;
        /// <summary>
        /// Hides all three star layouts so that SetRankStarDisplay can turn on exactly one of them,
        /// which AddRankStarAct then finds by its active state.
        /// </summary>
        public void HideAllRankStar()
        {
            m_star1.m_go.SetActive(false);
            m_star5.m_go.SetActive(false);
            m_starN.m_go.SetActive(false);
        }
        /// <summary> 需要的数据 </summary>
        Msg.MakeSettlement_Req cache_requst;
        Msg.StartGame_Data cache_start_gameData;
        Msg.GameOver_Data cache_go_data;

        /// <summary>
        /// requst.MStars is the star change from this match, and SyncData.m_IRank is already the
        /// new total, so before = total - change. For example, m_IRank 12 with MStars 2 gives
        /// before 10 and now 12, and MStars -2 gives before 14. The medal text and colour start
        /// from the before row in both branches.
        /// </summary>
        public void CheckRankStar(Msg.MakeSettlement_Req requst, Msg.StartGame_Data start_gameData, Msg.GameOver_Data go_data)
        {
            cache_requst = requst;
            cache_start_gameData = start_gameData;
            cache_go_data = go_data;
            m_bCanClose_Zhanshi = false;
            if (requst.MStars != 0)//玩家排名发送变化
            {
                m_go_ban.SetActive(false);
                m_go_rank.SetActive(true);
                HideAllRankStar();
                int nubStarBefore = TInstance<SyncData>.Instance.m_IRank - requst.MStars;
                int nubStarNow = TInstance<SyncData>.Instance.m_IRank;
                Table.Rank_Row rr_before = TInstance<GameCommon>.Instance.GetRankRowByStar(nubStarBefore);
                Table.Rank_Row rr_now = TInstance<GameCommon>.Instance.GetRankRowByStar(nubStarNow);
                m_part_Zhanshi.SetActive(true);
                m_text_Zhanshi.text = rr_before.text;
                m_text_Zhanshi.color = TInstance<GameCommon>.Instance.GetColorByRank(rr_before);
                // Same rank row: the medal uses the current picture and the stars first show the
                // before count. After the medal sequence, AddRankStarAct raises them to the
                // current count; closing is allowed 0.5 s later. With a row star value of 10 and a
                // five-star row, the stars go from SetLiang5(0) to SetLiang5(2).
                if (rr_now.id == rr_before.id)//玩家星级变化未达到分级变化
                {
                    m_Medal_Zhanshi.SklAnim.skeletonDataAsset = TInstance<GameCommon>.Instance.GetSklDataAsset(rr_now.pic);
                    m_Medal_Zhanshi.SklAnim.Initialize(true);
                    m_Medal_Zhanshi.DaijiAnim();
                    SetRankStarDisplay(rr_now, nubStarBefore);
                    var seq = TInstance<HotFixCommon>.Instance.Medal_Zhanshi_Zhang(m_Medal_Zhanshi);
                    seq.AppendCallback(() =>
                    {
                        AddRankStarAct(rr_now, nubStarNow);
                    });
                    seq.AppendInterval(0.5f);
                    seq.AppendCallback(() =>
                    {
                        m_bCanClose_Zhanshi = true;
                    });
                }
                else
                {
                    // The row changed: the medal starts with the before picture, while the stars
                    // already show the new row at the new count. Inside the medal sequence, a
                    // callback swaps in the new picture and dissolves the text into the new name
                    // and colour; closing is allowed when the sequence ends.
                    m_Medal_Zhanshi.SklAnim.skeletonDataAsset = TInstance<GameCommon>.Instance.GetSklDataAsset(rr_before.pic);
                    m_Medal_Zhanshi.SklAnim.Initialize(true);
                    m_Medal_Zhanshi.DaijiAnim();
                    SetRankStarDisplay(rr_now, nubStarNow);
                    var seq = TInstance<HotFixCommon>.Instance.Medal_Zhanshi_Shou_Zhang(m_Medal_Zhanshi, 1f, () =>
                    {
                        m_Medal_Zhanshi.SklAnim.skeletonDataAsset = TInstance<GameCommon>.Instance.GetSklDataAsset(rr_now.pic);
                        m_Medal_Zhanshi.SklAnim.Initialize(true);
                        TInstance<HotFixCommon>.Instance.TextDissolve_Change_Act(m_text_Zhanshi_Te, () =>
                        {
                            m_text_Zhanshi.text = rr_now.text;
                            m_text_Zhanshi.color = TInstance<GameCommon>.Instance.GetColorByRank(rr_now);
                        });
                    }, 0.5f);
                    seq.AppendCallback(() =>
                    {
                        m_bCanClose_Zhanshi = true;
                    });
                }
            }
            else//星级未发生变化
            {
                // No star change: the rank panel is skipped and the reward panel opens at once.
                m_go_ban.SetActive(true);
                m_go_rank.SetActive(false);
                CheckReward(requst, start_gameData, go_data);
            }
        }
        /// <summary> 增加玩家星级动画 </summary>
        public void AddRankStarAct(Table.Rank_Row rr, int star_now)
        {
            if (m_star1.m_go.activeSelf)
            {
                m_star1.SetLiang(star_now - rr.star);
            }
            else if (m_star5.m_go.activeSelf)
            {
                m_star5.SetLiang5(star_now - rr.star);
            }
            else
            {
                m_starN.SetiangAct(star_now - rr.star);
            }
        }
        /// <summary> 星级变化后的星级与记录 </summary>
        public void SetRankStarDisplay(Table.Rank_Row rr, int nowstar)
        {
            if (rr.medals == 0)
            {
                m_star1.m_go.SetActive(true);
                m_star1.SetLiang(nowstar - rr.star);
            }
            else if (rr.medals == -4 || rr.medals == 4)
            {
                m_starN.m_go.SetActive(true);
                m_starN.SetLiangN(nowstar - rr.star);
            }
            else
            {
                m_star5.m_go.SetActive(true);
                m_star5.SetLiang5(nowstar - rr.star);
            }
        }
        #endregion

        #region 奖励，印章启动
        /// <summary>
        /// Expects at least two entries in both player lists. Start entry 0 fills the left column
        /// and stamp 1 follows game-over entry 0, so the two lists are read in the same order. Gold
        /// and the upper-limit text are filled last.
        /// </summary>
        public void CheckReward(Msg.MakeSettlement_Req requst, Msg.StartGame_Data start_gameData, Msg.GameOver_Data go_data)
        {
            HidePart();
            AppearAct();
            Play_Charu_Sound();
            Msg.GamePlayerData gp1 = start_gameData.MLsGamePlayerData[0];
            Msg.GamePlayerData gp2 = start_gameData.MLsGamePlayerData[1];
            m_SettlementItem1.SetGpData(gp1);
            m_SettlementItem2.SetGpData(gp2);
            m_yinzhang1.SetData(go_data.MLsGameOverPlayerData[0].MGameResult);
            m_yinzhang2.SetData(go_data.MLsGameOverPlayerData[1].MGameResult);
            // When both results are Victory, the stamps are reassigned: the entry whose Id matches
            // the local user keeps Victory and the other is stamped Fail.
            if (go_data.MLsGameOverPlayerData[0].MGameResult == go_data.MLsGameOverPlayerData[1].MGameResult)
            {
                if (go_data.MLsGameOverPlayerData[0].MGameResult == Msg.EGame_Result.Victory)
                {
                    if (go_data.MLsGameOverPlayerData[0].Id == TInstance<SyncData>.Instance.m_VUserData_Msg.Value.Id)
                    {
                        m_yinzhang1.SetData(Msg.EGame_Result.Victory);
                        m_yinzhang2.SetData(Msg.EGame_Result.Fail);
                    }
                    else
                    {
                        m_yinzhang1.SetData(Msg.EGame_Result.Fail);
                        m_yinzhang2.SetData(Msg.EGame_Result.Victory);
                    }
                }

            }
            // Picks the local player's result for the sound: entry 1 by default, or entry 0 when
            // the local user Id equals the first start-data player. Fail plays 6306, Victory or
            // Over plays 6305, and anything else plays 6307. The sound groups Over with Victory,
            // while the stamp groups Over with Fail.
            Msg.GameOverPlayerData gpd = go_data.MLsGameOverPlayerData[1];
            if (TInstance<SyncData>.Instance.m_VUserData_Msg.Value.Id == gp1.Id)
            {
                gpd = go_data.MLsGameOverPlayerData[0];
            }
            if (gpd.MGameResult == Msg.EGame_Result.Fail)
            {
                PlaySoundEft(6306);
            }
            else if (gpd.MGameResult == Msg.EGame_Result.Victory || gpd.MGameResult == Msg.EGame_Result.Over)
            {
                PlaySoundEft(6305);
            }
            else
            {
                PlaySoundEft(6307);
            }
            // When gold was earned, after a 1 s wait m_Igold is tweened from 0 to MGold over
            // TUI_OPEN. Each step writes text 5 plus the value and plays sound 6313.
            if (requst.MGold > 0)
            {
                m_Igold = 0;
                var seq = DOTween.Sequence();
                seq.AppendInterval(1f);
                seq.Append(DOTween.To(() => m_Igold, (int Igold) =>
                {
                    m_Igold = Igold;
                    m_text_gold.text = GetText(5) + m_Igold.ToString();
                    PlaySoundEft(6313);
                }, requst.MGold, HotFixCommon.TUI_OPEN));
                m_Ator_Gold.SetInteger("appear", 0);
            }
            else
            {
                m_Ator_Gold.SetInteger("appear", 1);
            }
            // The line reads text 29, the daily money value, text 30, then 1000.
            m_text_gold_upper.text = GetText(29) + TInstance<SyncData>.Instance.m_VUserData_Msg.Value.MDailyLimitMoney.MMoney + GetText(30) + 1000;
            // Runs immediately, so the bare number shows until the count tween starts writing 1 s
            // later.
            m_text_gold.text = requst.MGold.ToString();
        }
        /// <summary>
        /// A y scale of 0 flattens the gold image in HidePart, and AppearAct scales it back to one
        /// with OutCubic easing.
        /// </summary>
        Vector3 V3_Ed = new Vector3(1, 0, 1);
        Vector3 V3_St = new Vector3(1.2f, 1, 1);
        /// <summary>
        /// Public entry point; going through CheckRankStar makes the rank panel come before the
        /// reward panel whenever stars changed.
        /// </summary>
        public void SetReward(Msg.MakeSettlement_Req requst, Msg.StartGame_Data start_gameData, Msg.GameOver_Data go_data)
        {
            CheckRankStar(requst, start_gameData, go_data);
        }
        void HidePart()
        {
            m_img_gold.transform.localScale = V3_Ed;
        }
        void AppearAct()
        {
            TInstance<HotFixCommon>.Instance.Scale1Act(m_img_gold.gameObject, Vector3.one, HotFixCommon.TUI_OPEN3).SetEase(Ease.OutCubic);
        }
        #endregion

        /// <summary>
        /// Pressing Q closes the window on any frame.
        /// </summary>
        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                Close();
            }
        }
        public override void OnOpenUI()
        {
            base.OnOpenUI();
        }
        public override void OnCloseUI()
        {
            base.OnCloseUI();
        }
    }
}
