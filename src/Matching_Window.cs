/*
 * Runs the matchmaking window: the player picks a matching mode, a game type, a skin and, for 2v2,
 * a room password, and the window then sends an EnterMatching request. Set_MatchingType switches
 * the side panel and the game list. SetGameType fills the mode scroll view and calls
 * SetSelect_GameType, which sets the default skin, rebuilds the skin toggles and swaps the video
 * preview shown by Game_Display. The m_Select_* fields hold the current choice, which the search
 * buttons and SendSearchEvent read. The whole UI sits on two pages of a 3D book that OnOpenUI
 * scales in and opens, and that OnCloseUI closes and scales away.
 */
using GameFramework;
using GameMain;
using System.Collections.Generic;
using WELNOLOR.UnityToolKit.Upgrade;
using UnityEngine;
using UnityEngine.UI;
using GameMain.Table;
using GameMain.UI;
using System.Runtime.InteropServices;
using GameMain.Msg;
using DG.Tweening;
using UnityEngine.Video;
using Google.Protobuf.Reflection;
using GameMain.Net;
using GameMain.LockStep.Matching;
using MEC;
using UnityEngine.Events;

namespace HotFix
{
    public class Matching_Window : UIWindowBase
    {
        /// <summary>
        /// Two stacked video panels take turns showing the selected game. One panel fades out over
        /// the other while particle effects play, and the copies made by PlayEftPart live under
        /// go_part.
        /// </summary>
        public class Game_Display
        {
            /// <summary>
            /// One preview panel: a VideoPlayer that renders into its own RenderTexture, shown by a
            /// RawImage whose UIEft_SelectGame Factor drives the panel's fade effect.
            /// </summary>
            public class Vp_Display
            {
                public GameObject m_go_display;
                public VideoPlayer m_Vp;
                public RawImage m_rimg_display;
                public UIEft_SelectGame m_UIEft;
                RenderTexture m_rt;
                public Vp_Display(GameObject go)
                {
                    m_go_display = go;
                    m_Vp = m_go_display.GetComponentInChildren<VideoPlayer>("vp_dispy");
                    m_rimg_display = m_go_display.GetComponentInChildren<RawImage>("rimg_dispy");
                    m_UIEft = m_rimg_display.gameObject.GetComponent<UIEft_SelectGame>();
                    // The texture takes the raw image's sizeDelta in pixels with a 32-bit depth
                    // buffer. For example, a 400x300 image gets a 400x300 texture. OnDestoryUI
                    // destroys it through the RawImage.
                    m_rt =
                        new RenderTexture((int)m_rimg_display.rectTransform.sizeDelta.x, (int)m_rimg_display.rectTransform.sizeDelta.y, 32);
                    m_Vp.targetTexture = m_rt;
                    m_Vp.source = VideoSource.Url;
                    m_rimg_display.texture = m_rt;
                }
                /// <summary>
                /// Only the URL changes here, because the source was already set to Url in the
                /// constructor.
                /// </summary>
                public void ChangeVp(string url)
                {
                    m_Vp.url = url;
                }
            }
            GameObject m_go_display;
            private GameObject m_go_part;

            /// <summary>
            /// Six entry effect templates named part_chusheng1 to part_chusheng6, held at indices 0
            /// to 5. AppearAnim uses all six indices. The templates stay inactive and are only
            /// cloned.
            /// </summary>
            private List<PtcEftShow_AutoDel> m_Ls_Pes;

            /// <summary>
            /// Closing effect template, played last in AppearAnim.
            /// </summary>
            private PtcEftShow_AutoDel m_pes_jieshu;

            public GameObject m_img_disply;
            public Vp_Display m_vp_dsp1;
            public Vp_Display m_vp_dsp2;

            public UIEft_Addtive m_UIAd;


            /// <summary>
            /// Tracks which panel is current: 0 means nothing shown yet, 1 means dsp1 is current
            /// and 2 means dsp2 is current. ChangeAnim uses it to choose which panel fades out.
            /// </summary>
            private int m_Index_Change;
            /// <summary>
            /// Suffix added to every spawned effect so Close can find and remove the copies without
            /// touching the templates.
            /// </summary>
            string Str_Clone = "Clone";


            public Game_Display(GameObject go)
            {
                m_go_display = go;
                m_go_part = m_go_display.FindChild("go_part");
                GameObject go_show1;
                go_show1 = m_go_display.FindChild("go_display1");
                m_vp_dsp1 = new Vp_Display(go_show1);
                go_show1 = m_go_display.FindChild("go_display2");
                m_vp_dsp2 = new Vp_Display(go_show1);
                m_UIAd = m_go_display.GetComponentInChildren<UIEft_Addtive>("img_add");
                m_Index_Change = 0;

                m_pes_jieshu = m_go_part.GetComponentInChildren<PtcEftShow_AutoDel>("part_jieshu");
                m_pes_jieshu.SetActive(false);
                m_Ls_Pes = new List<PtcEftShow_AutoDel>();
                // The loop runs i from 1 to 6 to match the child names, so the list index is
                // always i minus 1.
                for (int i = 1; i <= 6; i++)
                {
                    PtcEftShow_AutoDel pes = m_go_part.GetComponentInChildren<PtcEftShow_AutoDel>("part_chusheng" + i);
                    pes.SetActive(false);
                    m_Ls_Pes.Add(pes);
                }
            }
            /// <summary>
            /// Shows a video at once with no transition. The overlay Factor is set to -2, the same
            /// value AppearAnim tweens it to, so the overlay starts in its resting state. Because
            /// Unity UI draws later siblings on top, making dsp1 the last sibling puts it in front.
            /// </summary>
            public void SetNormal(string str_url)
            {
                m_Index_Change = 1;
                m_UIAd.Factor = -2f;
                m_vp_dsp1.m_UIEft.Factor = 0f;
                m_vp_dsp1.ChangeVp(str_url);
                m_vp_dsp1.m_go_display.transform.SetAsLastSibling();

                m_vp_dsp2.m_go_display.transform.SetAsFirstSibling();
            }

            /// <summary>
            /// Removes only the spawned copies, whose names contain the suffix. The inactive
            /// templates stay for the next open.
            /// </summary>
            public void Close()
            {
                m_go_part.DestoryChildWhereNameContain(Str_Clone);
            }

            /// <summary>
            /// Trace: the first call (state 0) just calls SetNormal and shows dsp1. A call in state
            /// 1 fades dsp1 out, brings dsp2 in and moves to state 2. A call in state 2 does the
            /// reverse and returns to 1.
            /// </summary>
            public void ChangeAnim(string str_url)
            {
                if (m_Index_Change == 1)
                {
                    m_Index_Change = 2;
                    DisAppearAnim(m_vp_dsp1);
                    AppearAnim(m_vp_dsp2, str_url);
                }
                else if (m_Index_Change == 0)
                {
                    SetNormal(str_url);
                    m_Index_Change = 1;
                }
                else
                {
                    m_Index_Change = 1;
                    DisAppearAnim(m_vp_dsp2);
                    AppearAnim(m_vp_dsp1, str_url);
                }
            }
            /// <summary>
            /// The outgoing panel is moved on top, and its Factor is tweened from 0 to 0.65 over
            /// 1.4 s, held for 0.3 s, then pushed to 1 over 0.3 s. That is 2.0 s in all, which
            /// lines up with the 2 s wait before the overlay tween in AppearAnim.
            /// </summary>
            public void DisAppearAnim(Vp_Display vp_Display)
            {
                vp_Display.m_UIEft.Factor = 0f;
                vp_Display.m_go_display.transform.SetAsLastSibling();
                Sequence seq = DOTween.Sequence();
                seq.Append(DOTween.To(() =>
                {
                    return vp_Display.m_UIEft.Factor;
                }, t =>
                {
                    vp_Display.m_UIEft.Factor = t;
                }, 0.65f, 1.4f));
                seq.AppendInterval(0.3f);

                seq.Append(DOTween.To(() =>
                {
                    return vp_Display.m_UIEft.Factor;
                }, t =>
                {
                    vp_Display.m_UIEft.Factor = t;
                }, 1f, 0.3f));
            }

            /// <summary>
            /// The incoming panel gets its new URL and is sent to the back with Factor 0, so it
            /// shows through as the outgoing panel on top fades. The overlay is reset to 0 and,
            /// after 2 s, tweened back to -2 over 0.5 s.
            /// </summary>
            public void AppearAnim(Vp_Display vp_Display, string str_url)
            {
                DebugHandler.Log("AppearAnim:");
                vp_Display.ChangeVp(str_url);
                vp_Display.m_UIEft.Factor = 0f;
                vp_Display.m_go_display.transform.SetAsFirstSibling();
                m_UIAd.Factor = 0f;
                Sequence seq1 = DOTween.Sequence();
                seq1.AppendInterval(2f);
                seq1.Append(DOTween.To(() =>
                {
                    return m_UIAd.Factor;
                }, t =>
                {
                    m_UIAd.Factor = t;
                }, -2f, 0.5f));



                // Effect timeline from the call: template 0 plays at once, templates 4 and 5 at
                // 0.4 s, templates 1 to 3 at 1.0 s and the closing effect at 1.7 s.
                Sequence seq2 = DOTween.Sequence();
                PlayEftPart(m_Ls_Pes[0]);
                seq2.AppendInterval(0.4f);
                seq2.AppendCallback(() =>
                {
                    PlayEftPart(m_Ls_Pes[4]);
                    PlayEftPart(m_Ls_Pes[5]);
                });
                seq2.AppendInterval(0.6f);
                seq2.AppendCallback(() =>
                {
                    PlayEftPart(m_Ls_Pes[1]);
                    PlayEftPart(m_Ls_Pes[2]);
                    PlayEftPart(m_Ls_Pes[3]);
                });

                seq2.AppendInterval(0.7f);
                seq2.AppendCallback(() =>
                {
                    PlayEftPart(m_pes_jieshu);
                });
            }

            /// <summary>
            /// Clones the template's object under go_part, tags the copy's name for Close, and
            /// plays it at the template's local position, so each template only marks where its
            /// effect appears.
            /// </summary>
            public void PlayEftPart(PtcEftShow_AutoDel pes_show)
            {
                PtcEftShow_AutoDel pes = m_go_part.CreateAndGetComponent<PtcEftShow_AutoDel>(pes_show.Go);
                pes.name = pes.name + Str_Clone;
                pes.PlayEft(pes_show.transform.localPosition);
            }

        }

        /// <summary>
        /// Relax-mode side panel, which only exposes the guide button.
        /// </summary>
        public class Matching_Relax
        {
            public GameObject m_go;
            public Button m_bt_guild;
            public Matching_Relax(GameObject go)
            {
                m_go = go;

                m_bt_guild = m_go.GetComponentInChildren<Button>("bt_guild");
            }
        }

        /// <summary>
        /// Friend-mode side panel: a button that opens the room password window and the text that
        /// shows the current password.
        /// </summary>
        public class Matching_Friend
        {
            public Text m_text_pwd;
            public Button m_bt_room;
            public GameObject m_go;
            public GameObject m_go_zhitiao;
            public Matching_Friend(GameObject go)
            {
                m_go = go;

                m_go_zhitiao = m_go.FindChild("go_zitiao");
                m_bt_room = m_go_zhitiao.GetComponentInChildren<Button>("img_1/bt_pwd");

                m_text_pwd = m_bt_room.gameObject.GetComponentInChildren<Text>("text_pwd");
            }
        }
        /// <summary>
        /// Rank-mode side panel. It shows the rank row matching the player's current star value and
        /// updates whenever SyncData's rank value is set.
        /// </summary>
        public class Matching_Rank
        {
            public GameObject m_go_zhitiao;
            public GameObject m_go;
            UIRank m_ui_rank;
            public Button m_bt_rankinfo;
            public Matching_Rank(GameObject go)
            {
                m_go = go;

                m_go_zhitiao = m_go.FindChild("go_zitiao");
                m_bt_rankinfo = m_go_zhitiao.GetComponentInChildren<Button>("img_1/bt_rankinfo");
                m_ui_rank = new UIRank(m_bt_rankinfo.gameObject);
                // RefreshData runs right after subscribing, so the panel shows the current rank
                // before any change event arrives.
                TInstance<SyncData>.Instance.m_IRank.Evt_Set += M_IRank_Evt_ValueChange;
                RefreshData();
            }

            public void RemoveEvent()		//有很多通过字典监听消息的界面，为了关闭界面后移除对应的消息，要做这操作
            {
                TInstance<SyncData>.Instance.m_IRank.Evt_Set -= M_IRank_Evt_ValueChange;
            }

            private void M_IRank_Evt_ValueChange(int obj)
            {
                RefreshData();
            }

            void RefreshData()
            {
                // The rank value is passed as a star count to pick the Rank_Row that UIRank
                // displays.
                Rank_Row  rr = TInstance<GameCommon>.Instance.GetRankRowByStar(TInstance<SyncData>.Instance.m_IRank.Value);
                m_ui_rank.SetData(rr);
            }
        }

        #region VAR

        Button m_bt_startsearch1;
        Button m_bt_startsearch2;
        Matching_Relax m_Matching_Relax;

        Button m_bt_match;

        Matching_Friend m_Matching_Friend;
        Matching_Rank m_Matching_Rank;


        Game_Display m_Game_Display;

        /// <summary>
        /// The current selection. Both search buttons copy these into the request, and
        /// SendSearchEvent reports them.
        /// </summary>
        public int m_Select_GameType;
        public int m_Select_Skin;
        public int m_Select_MatchingType;
        /// <summary>
        /// The room password. An empty string means none is set: SetPwdText shows placeholder text,
        /// and a 2v2 paid search is refused.
        /// </summary>
        public string m_Select_Pwd;

        /// <summary>
        /// How many seconds a game-type click locks further clicks. While the lock holds,
        /// m_BSelect_GameType_Act is true, and the close button is also ignored.
        /// </summary>
        public float TLock_Select_GameType = 2.5f;

        GameObject m_Go_Book;
        MegaBookBuilder m_Bb_Book;

        SelectMode_Group m_SelectMode_Group;

        Button m_bt_close;

        SelectMode_ScrollView m_Sm_Sv;

        GameObject m_Go_Left;
        GameObject m_Go_Right;

        public bool m_BSelect_GameType_Act;

        #endregion
        /// <summary>
        /// The order of setup matters. m_Matching_Friend must exist before SetPwdText.
        /// m_Game_Display, the skin item list and m_Skin_TGroup must exist before
        /// SetSelect_GameType runs, because it uses all three.
        /// </summary>
        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            m_Go_Left = FindGameObject("left/left");
            m_Go_Right = FindGameObject("right/right");

            m_Select_MatchingType = TInstance<GameCommon>.Instance.GetDefaultMatchingType();
            m_Select_Pwd = TInstance<GameCommon>.Instance.GetDefaultPwd();
            m_bt_startsearch1 = m_Go_Right.GetComponentInChildren<Button>("bt_search1");
            m_bt_startsearch2 = m_Go_Right.GetComponentInChildren<Button>("bt_search2");

            // The label shows the same 150 gold that the paid search button checks before sending.
            m_bt_startsearch2.gameObject.GetComponentInChildren<Text>("text_jinbi").text = 150.ToString();

            m_Matching_Relax = new Matching_Relax(m_Go_Left.FindChild("relax"));
            m_Matching_Relax.m_bt_guild.onClick.AddListener(()=> {
                // The guide button does nothing unless the selected game type is Guide_4 or
                // Guide_2.
                if (m_Select_GameType != (int)GameType.Guide_4 && m_Select_GameType != (int)GameType.Guide_2)
                    return;
                // Opens a confirm dialog five layers above this window with text 42 formatted with
                // the game's name. Confirming starts the guide for the game type that was selected
                // when the button was clicked.
                SecondaryConfirm_Text_Window sctw_wd = UIManager.Instance.OpenInstanceUIWindow<SecondaryConfirm_Text_Window>(UI_Type + 5);
                string game_name = TInstance<GameCommon>.Instance.GetSmallGameName(m_Select_GameType);
                string str_format = GetText(42);
                sctw_wd.RequsText(string.Format(str_format, game_name));
                sctw_wd.m_Act_Confirm = () => {
                    TInstance<HotFixCommon>.Instance.StartGameGuide(m_Select_GameType);
                };
            });
            m_Matching_Friend = new Matching_Friend(m_Go_Left.FindChild("friend"));
            SetPwdText(m_Select_Pwd);
            m_Matching_Rank = new Matching_Rank(m_Go_Left.FindChild("rank"));
            m_Matching_Rank.m_bt_rankinfo.onClick.AddListener(()=> {
                UIManager.Instance.OpenUIWindow<RankInfoHelp_Window>(UI_Type + 5);

            });

            // Clicking img_mao or img_mao2 clears its appear flag, then sets it again after
            // TDelay_Ator seconds (2 s), so the animator plays its exit and its entry again.
            m_right_Ator = m_Go_Right.GetComponent<Animator>();
            m_Go_Right.GetComponentInChildren<Button>("img_mao").onClick.AddListener(() =>
            {
                m_right_Ator.SetBool("appear1", false);
                Sequence seq1 = DOTween.Sequence();
                seq1.AppendInterval(TDelay_Ator);
                seq1.AppendCallback(() =>
                {
                    m_right_Ator.SetBool("appear1", true);
                });
            });
            m_Go_Right.GetComponentInChildren<Button>("img_mao2").onClick.AddListener(() =>
            {
                m_right_Ator.SetBool("appear2", false);
                Sequence seq1 = DOTween.Sequence();
                seq1.AppendInterval(TDelay_Ator);
                seq1.AppendCallback(() =>
                {
                    m_right_Ator.SetBool("appear2", true);
                });
            });

            {
                Button bt;
                bt = m_Go_Left.GetComponentInChildren<Button>("img_qingwa");
                m_qingwa_Ator = bt.GetComponent<Animator>();

                bt.onClick.AddListener(() =>
                {
                    m_qingwa_Ator.SetTrigger("rot");
                });
            }

            m_Game_Display = new Game_Display(m_Go_Left.FindChild("go_display"));

            // Creates the book object from asset id 1022 outside the UI tree. The left and right
            // UI roots become the objects on pages 0 and 1, so the UI moves with the pages.
            // rebuildmeshes asks the book to rebuild with them.
            m_Go_Book = GameObjectUtility.CreateGameObject(1022, null);
            m_Bb_Book = m_Go_Book.GetComponentInChildren<MegaBookBuilder>("Book");
            m_Go_Book.transform.localPosition = new Vector3(0f, 0f, 30f);
            m_Bb_Book.transform.localPosition = new Vector3(0f, 0f, 40f);
            m_Bb_Book.BuildPageMeshes();
            m_Bb_Book.pages[0].objects[0].obj = FindGameObject("left");
            m_Bb_Book.pages[1].objects[0].obj = FindGameObject("right");

            m_Bb_Book.rebuildmeshes = true;
            // Hides the scroll view's template cell.
            m_Go_Right.transform.Find("sv_sm/Content/cell_sm").gameObject.SetActive(false);
            m_Sm_Sv = m_Go_Right.GetComponentInChildren<SelectMode_ScrollView>("sv_sm");

            m_Skin_Sv = m_Go_Right.GetComponentInChildren<ScrollRect>("sv_zhong");
            m_skin_rtf = m_Skin_Sv.gameObject.GetComponentInChildren<RectTransform>("Viewport/Content");
            m_go_skin_item = m_skin_rtf.Find("item").gameObject;
            m_go_skin_item.SetActive(false);
            m_Ls_Goskin = new List<GameObject>();
            // Makes IMAXSKIN copies of the hidden skin item, which are reused for every game type.
            // Their backgrounds cycle through three sprites, so copies 0, 3, 6 and so on share one
            // sprite.
            for (int i = 0; i < HotFixCommon.IMAXSKIN; i++)
            {
                GameObject go_skin = GameObjectUtility.CreateGameObject(m_go_skin_item, m_go_skin_item.transform.parent.gameObject);
                go_skin.name = m_go_skin_item.name + i;
                m_Ls_Goskin.Add(go_skin);
                go_skin.GetComponentInChildren<Image>().sprite = GetSkinIconBk(i);
            }
            m_Skin_TGroup = new SelectSkin_TogGroup();
            // The first selection uses no animation, so Game_Display takes the SetNormal path.
            SetSelect_GameType(TInstance<GameCommon>.Instance.GetDefaultGameType(), false);

            m_bt_close = m_Go_Right.GetComponentInChildren<Button>("bt_close");
            m_bt_close.onClick.AddListener(() =>
            {
                PlayAniu1_1_Sound();
                // The click sound plays even when the close is refused during a game-type switch
                // lock.
                if (m_BSelect_GameType_Act)
                    return;
                UIManager.Instance.CloseUIWindow<MatchingMask_Window>();
                UIManager.Instance.CloseUIWindow(this);
            });

            // The free search button sends the request with no gold check and no password.
            m_bt_startsearch1.onClick.AddListener(() =>
            {
                PlayAniu1_1_Sound();
                EnterMatching_Req ems_req = new EnterMatching_Req();
                ems_req.MMatchingType = m_Select_MatchingType;
                ems_req.MGameType = m_Select_GameType;
                ems_req.MSkin = m_Select_Skin;
                DebugHandler.Log("machtype:" + ems_req.MMatchingType + "GameType" + ems_req.MGameType + "Skin" + ems_req.MSkin + "Pwd:" + ems_req.MPwd);
                Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.EnterMatching_Req, ems_req));
                SendSearchEvent();
            });

            m_bt_startsearch1.gameObject.SetActive(true);
            m_bt_startsearch2.gameObject.SetActive(false);
            // The paid search button needs at least 150 gold, or it shows alert 10. Only in PK2V2
            // is the password sent: an empty one shows alert 1 and nothing is sent.
            m_bt_startsearch2.onClick.AddListener(() =>
            {
                PlayAniu1_1_Sound();
                if (TInstance<SyncData>.Instance.m_VBag_Msg.Value.Gold < 150)
                {
                    TInstance<HotFixCommon>.Instance.AlertText(10);
                    return;
                }

                EnterMatching_Req ems_req = new EnterMatching_Req();
                ems_req.MMatchingType = m_Select_MatchingType;
                ems_req.MGameType = m_Select_GameType;
                ems_req.MSkin = m_Select_Skin;
                if (m_Select_MatchingType == (int)MatchingType.PK2V2)
                {
                    if (m_Select_Pwd == string.Empty)
                    {
                        TInstance<HotFixCommon>.Instance.AlertText(1);
                        return;
                    }

                    ems_req.MPwd = m_Select_Pwd;
                }
                DebugHandler.Log("machtype:" + ems_req.MMatchingType + "GameType" + ems_req.MGameType + "Skin" + ems_req.MSkin);
                Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.EnterMatching_Req, ems_req));
                SendSearchEvent();
            });

            // A result above zero opens the search-in-progress window one layer above this one.
            // Other results get no handling here.
            AddTcpEvent(NetMsgEnum.EnterMatching_Res, (ma, obj) =>
            {
                var res = ma.Deserialize<EnterMatching_Res>();
                if (res.MResult > 0)
                {
                    UIManager.Instance.OpenInstanceUIWindow<BeginSearch_Window>(UI_Type + 1);
                }
            });

            m_Matching_Friend.m_bt_room.onClick.AddListener(() =>
            {
                PlayAniu1_1_Sound();
                // The password window opens one sorting order above this window. Its callback
                // stores the new password and refreshes the label.
                UIManager.Instance.OpenUIWindow<RoomPwd_Window>(UI_Type, null, SortingOrder + 1).SetPwdAct(
                (str) =>
                {
                    m_Select_Pwd = str;
                    SetPwdText(m_Select_Pwd);
                });
            });
        }

        /// <summary>
        /// Sends a "find opponent" analytics event. Its keys are Chinese labels for game type,
        /// matching type, chosen skin, player id and player name. The skin text comes from the
        /// Skin_Table row for m_Select_Skin.
        /// </summary>
        void SendSearchEvent()
        {
            Dictionary<string, string> eventData = new Dictionary<string, string>();
            eventData.Add("游戏类型", TInstance<GameCommon>.Instance.GetSmallGameName(m_Select_GameType));
            eventData.Add("匹配类型", TInstance<GameCommon>.Instance.GetMatchingName(m_Select_MatchingType));

            Skin_Row skin = TInstance<GameCommon>.Instance.Skin_Table.GetRowById(m_Select_Skin);
            eventData.Add("选择皮肤", skin.text);
            eventData.Add("玩家的Id", TInstance<SyncData>.Instance.m_VUserData_Msg.Value.Id.ToString());
            eventData.Add("玩家的名字", TInstance<SyncData>.Instance.m_VUserData_Msg.Value.Name);
            Singleton<GameMain.SDK.SDKManagerComponent>.Instance.SDKPlugin.SendAnalyticsEvent("寻找对手", eventData);
        }

        /// <summary>
        /// Refills the mode scroll view with the given game type ids and rebuilds the toggle group
        /// from scratch. Each cell gets its type, logo and name sprites and a click handler. The
        /// list must not be empty, because its first entry is selected at the end.
        /// </summary>
        void SetGameType(List<int> lsgp,bool hasanim=true)
        {
            var celldata_sm = new List<object>();
            lsgp.ForEach((i) =>
            {
                celldata_sm.Add(i);
            });
            m_Sm_Sv.UpdateData(celldata_sm);
            m_SelectMode_Group = new SelectMode_Group();
            for(int i=0; i<lsgp.Count; i++)
            {
                var tmpcell = m_Sm_Sv.Get_Cell(i);
                tmpcell.GameType = lsgp[i];
                tmpcell.Img_Icon.sprite = TInstance<GameCommon>.Instance.GetGameLogo(tmpcell.GameType);
                tmpcell.Img_Icon.SetNativeSize();
                tmpcell.Img_Name.sprite = TInstance<GameCommon>.Instance.GetGameName2(tmpcell.GameType);
                tmpcell.Img_Name.SetNativeSize();
                tmpcell.Bt_Bk.onClick.AddListener(() =>
                {
                    // A click is ignored if the cell's type is already selected or a switch lock
                    // is active. Otherwise the lock is set and DelayAction clears it after
                    // TLock_Select_GameType seconds.
                    if (m_Select_GameType ==  tmpcell.GameType || m_BSelect_GameType_Act)
                        return;
                    PlayAniu1_1_Sound();
                    m_BSelect_GameType_Act = true;
                    TInstance<HotFixCommon>.Instance.DelayAction(TLock_Select_GameType, () =>
                    {
                        m_BSelect_GameType_Act = false;
                    });
                    SetSelect_GameType(tmpcell.GameType, true);
                    m_Sm_Sv.UpdateSelection(tmpcell.DataIndex);
                    m_SelectMode_Group.SetTogSelect(tmpcell.DataIndex);
                });
                // Types the player doesn't have are greyed out, show the ribbon and get a disabled
                // button, so they can't be picked.
                if (TInstance<SyncData>.Instance.HasGameType(tmpcell.GameType))
                {
                    tmpcell.Img_Icon.color = Color.white;
                    tmpcell.Img_JiaoDai.SetActive(false);                    
                    tmpcell.Bt_Bk.enabled = true;
                }               
                else
                {
                    tmpcell.Img_Icon.color = Color.grey;
                    tmpcell.Img_JiaoDai.SetActive(true);
                    tmpcell.Bt_Bk.enabled = false;
                }
                SelectMode_TogItem tog_item = new SelectMode_TogItem(tmpcell.gameObject);
                m_SelectMode_Group.AddTogItem(tog_item);
            }
            // After a rebuild, the first cell is selected and any pending lock is cleared before
            // the first type is applied.
            m_SelectMode_Group.SetDefault(0);
            m_Sm_Sv.UpdateSelection(0);
            m_BSelect_GameType_Act = false;
            SetSelect_GameType(lsgp[0], hasanim);
        }

        /// <summary>
        /// Picks a background by index modulo 3. For example, index 4 gives 1, which returns sprite
        /// 7022.
        /// </summary>
        Sprite GetSkinIconBk(int index)
        {
            int idx = index % 3;
            if (idx == 0)
                return TInstance<GameCommon>.Instance.GetSprite(7021);
            if (idx == 1)
                return TInstance<GameCommon>.Instance.GetSprite(7022);
            return TInstance<GameCommon>.Instance.GetSprite(7023);
        }

        /// <summary>
        /// The book's collapsed scale, used at the start of OnOpenUI and the end of OnCloseUI.
        /// v3_bk2 is the full scale.
        /// </summary>
        Vector3 v3_bk1 = new Vector3(HotFixCommon.FSCALE_1, 1f, HotFixCommon.FSCALE_1);

        Vector3 v3_bk2 = Vector3.one;

        /// <summary>
        /// With no password the label shows text 3. Otherwise it shows text 2 followed by the
        /// password, displayed through DisplayText_Act timed by TUI_OPEN.
        /// </summary>
        void SetPwdText(string str_pwd)
        {
            if (str_pwd==string.Empty)
            {
                m_Matching_Friend.m_text_pwd.text = Text_Table.GetText(3);
                return;
            }
            TInstance<HotFixCommon>.Instance.DisplayText_Act(m_Matching_Friend.m_text_pwd, HotFixCommon.TUI_OPEN,
                Text_Table.GetText(2) + str_pwd);
        }
        /// <summary>
        /// Applies a game type. The type and its default skin id are set at once and the old skin
        /// toggles are cleared. The new toggles are built after TUI_OPEN seconds, and the preview
        /// video either crossfades or switches at once, depending on hasanim.
        /// </summary>
        void SetSelect_GameType(int gt,bool hasanim)
        {
            DebugHandler.Log("select " + gt);
            m_Select_GameType = gt;

            m_Select_Skin = TInstance<GameCommon>.Instance.GetDefaultSkin(m_Select_GameType).id;
            m_Skin_TGroup.RemoveAll();
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(HotFixCommon.TUI_OPEN);
            seq.AppendCallback(() =>
                {
                    List<Skin_Row> ls_allskin = TInstance<GameCommon>.Instance.Skin_Table.GetRowByGameType(gt);
                    List<Skin_Row> ls_skin = TInstance<SyncData>.Instance.GetSkinByGameType(gt);
                    // The content width is 150 per skin. For example, 4 skins give a width of 600.
                    SetSkinContent(ls_allskin.Count);
                    for(int i=0; i<ls_allskin.Count; i++)
                    {
                        // Each skin row takes the pooled item at the same index, so a game type
                        // can have at most IMAXSKIN skins.
                        SkinTogItem sk_tg = new SkinTogItem(m_Ls_Goskin[i], ls_allskin[i], Select_Skin);
                        m_Skin_TGroup.AddTogItem(sk_tg);
                        // A skin is locked when no owned skin for this type has the same id.
                        if (ls_skin.List_Find((sr) => {
                            if (ls_allskin[i].id == sr.id)
                                return true;
                            return false;
                        }) == null)
                        {
                            sk_tg.SetBLock(true);
                        }
                        else
                        {
                            sk_tg.SetBLock(false);
                        }
                    }
                    m_Skin_TGroup.SetDefault(0);
                });
			if (hasanim) {
				m_Game_Display.ChangeAnim(TInstance<HotFixCommon>.Instance.GetGameDisplay(gt));
			} else {
				m_Game_Display.SetNormal(TInstance<HotFixCommon>.Instance.GetGameDisplay(gt));
			}
        }

        List<int> GetAllGameType()
        {
            // A fixed list of game type ids 1 to 4, used by the friend mode and the relax mode.
            return new List<int>() { 1 ,2,3,4};
        }

        /// <summary>
        /// Switches the matching mode. All three side panels are hidden and the paid search button
        /// is shown. The matching branch then shows its own panel, fills the game list, and loads
        /// the two book pages' front and back textures by asset id. Only the final else branch, the
        /// relax mode, switches back to the free search button.
        /// </summary>
        public void Set_MatchingType(int matchingType)
        {
            m_Select_MatchingType = matchingType;
            m_bt_startsearch1.gameObject.SetActive(false);
            m_bt_startsearch2.gameObject.SetActive(true);
            m_Matching_Friend.m_go.SetActive(false);
            m_Matching_Rank.m_go.SetActive(false);
            m_Matching_Relax.m_go.SetActive(false);
            if (m_Select_MatchingType == (int)MatchingType.PK2V2)
            {
                m_Matching_Friend.m_go.SetActive(true);
                List<int> ls_gametype = GetAllGameType();
                SetGameType(ls_gametype,false);
                m_Bb_Book.pageparams[0].front = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8001);
                m_Bb_Book.pageparams[0].back = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8007);
                m_Bb_Book.pageparams[1].front = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8008);
                m_Bb_Book.pageparams[1].back = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8007);
            }

            else if (m_Select_MatchingType == (int)MatchingType.PK3V3)
            {
                m_Matching_Rank.m_go.SetActive(true);
                // Rank mode lists only the game types SyncData returns for ranking, not the fixed
                // 1 to 4.
                var ls_gametype = TInstance<SyncData>.Instance.GetRankGameType();
                SetGameType(ls_gametype,false);
                m_Bb_Book.pageparams[0].front = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8002);
                m_Bb_Book.pageparams[0].back = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8005);
                m_Bb_Book.pageparams[1].front = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8006);
                m_Bb_Book.pageparams[1].back = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8005);
            }
            else
            {
                m_Matching_Relax.m_go.SetActive(true);
                List<int> ls_gametype = GetAllGameType();
                SetGameType(ls_gametype,false);
                m_bt_startsearch1.gameObject.SetActive(true);
                m_bt_startsearch2.gameObject.SetActive(false);
                m_Bb_Book.pageparams[0].front = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8000);
                m_Bb_Book.pageparams[0].back = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8003);
                m_Bb_Book.pageparams[1].front = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8004);
                m_Bb_Book.pageparams[1].back = Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetById<Texture2D>(8003);
            }
            // Marks the book for a rebuild so the new page textures take effect.
            m_Bb_Book.rebuildmeshes = true;
        }

        /// <summary>
        /// Callback given to each SkinTogItem. It records the clicked skin id, which the next
        /// search request sends.
        /// </summary>
        void Select_Skin(int skinid)
        {
            PlayAniu1_1_Sound();
            m_Select_Skin = skinid;
            DebugHandler.Log("Select"+ m_Select_Skin);
        }

        void SetSkinContent(int count)
        {
            float width = 150 * count;
            m_skin_rtf.sizeDelta = new Vector2(width, m_skin_rtf.sizeDelta.y);
        }

        #region 选择皮肤

        ScrollRect m_Skin_Sv;
        RectTransform m_skin_rtf;
        GameObject m_go_skin_item;

        SelectSkin_TogGroup m_Skin_TGroup;

        List<GameObject> m_Ls_Goskin;
        #endregion
        /// <summary>
        /// The book lives outside the window's UI tree, so it has to be shown and hidden along with
        /// the window.
        /// </summary>
        public override void SetActive(bool b)
        {
            base.SetActive(b);
            m_Go_Book.SetActive(b);
        }

        Animator m_right_Ator;
        Animator m_qingwa_Ator;

        public override void OnDestoryUI()
        {
            base.OnDestoryUI();
            // Unsubscribes the rank panel before the objects this window made are destroyed.
            m_Matching_Rank.RemoveEvent();
            // The book and the two render textures are made by this window, not by its prefab.
            Object.Destroy(m_Go_Book);
            Object.Destroy(m_Game_Display.m_vp_dsp1.m_rimg_display.texture);
            Object.Destroy(m_Game_Display.m_vp_dsp2.m_rimg_display.texture);
        }

        /// <summary>
        /// Delay in seconds before an appear flag is set again in the img_mao and img_mao2
        /// handlers.
        /// </summary>
        const int TDelay_Ator = 2;

        /// <summary>
        /// Runs after the book has opened: it plays the close button's animation forward and raises
        /// both appear flags on the right page.
        /// </summary>
        public void BookUI_AppearAct()
        {
            m_bt_close.gameObject.GetComponent<Animator>().PlayOrder("maching_close");
            m_right_Ator.SetBool("appear1", true);
            m_right_Ator.SetBool("appear2", true);
        }
        public void BookUI_DisAppearAct()
        {
            m_bt_close.gameObject.GetComponent<Animator>().PlayReverseOrder("maching_close");
            m_right_Ator.SetBool("appear1", false);
            m_right_Ator.SetBool("appear2", false);
        }

        /// <summary>
        /// Both page roots are hidden at first. The scroll selection uses the game type minus one
        /// as its index, which fits the 1 to 4 list. The mask and this window are set to the same
        /// Z. The book grows from v3_bk1 to full size over TBOOK_OPEN, then base.OnOpenUI runs and
        /// the page turns, and TUI_OPEN seconds later the page UI plays its entry.
        /// </summary>
        public override void OnOpenUI()
        {
            m_Go_Left.transform.parent.gameObject.SetActive(false);
            m_Go_Right.transform.parent.gameObject.SetActive(false);
            m_Sm_Sv.UpdateSelection(m_Select_GameType - 1);
            UIManager.Instance.OpenInstanceUIWindow<MatchingMask_Window>(UI_Type - 1).SetZPos(HotFixCommon.IZ4000);
            SetZPos(HotFixCommon.IZ4000);
            m_Go_Book.transform.localScale = v3_bk1;
            m_Go_Book.SetActive(true);
            Sequence seq = DOTween.Sequence();
            seq.Append(m_Go_Book.transform.DOScale(v3_bk2, HotFixCommon.TBOOK_OPEN).SetEase(Ease.OutCubic));
            seq.AppendCallback(() =>
              {
                  base.OnOpenUI();
                  Play_Fanshu_Sound();
                  m_Bb_Book.NextPage();
              });
            seq.AppendInterval(HotFixCommon.TUI_OPEN);
            seq.AppendCallback(BookUI_AppearAct);
        }

        /// <summary>
        /// The book jumps to its last page and the page UI reverses. After BOOK_CLOSE seconds the
        /// window hides through base.SetActive, not the override, so the book stays visible while
        /// it shrinks over TBOOK_OPEN. At the end, the book is reset to page 0 with its rotation
        /// cleared, then hidden, ready for the next open.
        /// </summary>
        public override void OnCloseUI()
        {
            m_Bb_Book.page = m_Bb_Book.NumPages;
            BookUI_DisAppearAct();
            Play_Fanshu_Sound();
            m_Game_Display.Close();
            Sequence seq = DOTween.Sequence();
            seq.PrependInterval(HotFixCommon.BOOK_CLOSE);
            seq.AppendCallback(() =>
              {
                  base.SetActive(false);
              });
            seq.Append(m_Go_Book.transform.DOScale(v3_bk1, HotFixCommon.TBOOK_OPEN).SetEase(Ease.InCubic));
            seq.AppendCallback(() =>
              {
                  m_Bb_Book.SetPage(0, true);
                  m_Go_Book.SetActive(false);
                  m_Bb_Book.transform.localRotation = Quaternion.identity;
              });
        }

    }
}
