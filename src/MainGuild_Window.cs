/*
 * Runs a scripted main-menu tutorial as a state machine on the step counter m_IGuid. RequstYinDao
 * starts it at step 1 when the user's BeginnerGd is below 3. Each Guild_Act call performs the
 * current step's dialogue and mask animation. Some steps schedule the next call on a timer through
 * Delay_GuildAct. Steps 2 and 6 instead install an Act_Guild_Tg callback on the mask's event pass
 * for a named button and advance only from that callback. The last callback sends SetGuild_Req
 * with BeginnerGd 3 and destroys the window.
 */
using DG.Tweening;
using GameFramework;
using GameMain;
using GameMain.Msg;
using GameMain.Net;
using GameMain.UI;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    /// <summary> 引导2. UI：GuildOfMain </summary>
    public class MainGuild_Window : Guild_Window_Base
    {
        GameObject m_go_guild1;
        Guild_Mask m_guild_mask;
        Guild_Role m_guild_role;
        Animator m_ator_mask;
        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            m_go_guild1 = UIGo.FindChild("go_guild1");
            m_ator_mask = m_go_guild1.GetComponent<Animator>();
            m_guild_mask = new Guild_Mask(m_go_guild1);
            m_guild_role = new Guild_Role( m_go_guild1.FindChild("go_role_duihua"));
        }
        /// <summary>
        /// Starts at step 1 and shows the role directly, so the step 0 branch, with its 1 s delay
        /// and text 34, is not used from here. Nothing happens when BeginnerGd is 3 or more.
        /// </summary>
        public void RequstYinDao()
        {
            if (TInstance<SyncData>.Instance.m_VUserData_Msg.Value.BeginnerGd < 3)
            {
                m_IGuid = 1;
                m_guild_role.m_go_role.SetActive(true);
                m_guild_role.SetAppear(true);
                Guild_Act();
            }
        }
        public override void Guild_Act()
        {
            // Step 0 shows the role and text 34 after 1 s, then moves to step 1 after 6 s more.
            if (m_IGuid == 0)
            {
                TInstance<HotFixCommon>.Instance.DelayAction(1f, () =>
                {
                    m_guild_role.m_go_role.SetActive(true);
                    m_guild_role.ChangeText(GetText(34));
                    m_IGuid++;
                    Delay_GuildAct(6f);
                });
            }
            else if (m_IGuid == 1)
            {
                m_guild_role.ChangeText(GetText(35));
                m_IGuid++;
                Delay_GuildAct(3f);
            }
            else if (m_IGuid == 2)
            {
                m_guild_role.ChangeText(GetText(36));
                Vector3 v3pos = new Vector3(-550, -100, 0);
                m_guild_mask.m_guild_maozhua.m_go_maozhua.transform.localPosition = v3pos;
                m_ator_mask.SetTrigger("guild1");
                m_guild_mask.Tishi_Appear(Vector3.zero);
                m_guild_mask.m_ator_tishi.SetBool("tishi2", true);
                m_guild_mask.m_guild_maozhua.SetActive(true);
                TInstance<HotFixCommon>.Instance.DelayAction(0.5f, () =>
                {
                    m_guild_mask.m_guild_evtpass.Res_Name = "bt_up1";
                    m_guild_mask.m_guild_evtpass.Act_Guild_Tg = () =>
                    {
                        m_IGuid++;
                        m_guild_mask.m_guild_maozhua.SetActive(false);
                        m_ator_mask.SetTrigger("guild0");
                        m_guild_mask.m_ator_tishi.gameObject.SetActive(false);
                        m_guild_mask.m_ator_tishi.SetBool("tishi2", false);
                        m_guild_mask.ResetGuild_Evt();
                        Delay_GuildAct(2f);
                    };
                });

            }
            else if (m_IGuid == 3)
            {
                m_guild_role.ChangeText(GetText(37));
                m_IGuid++;
                Delay_GuildAct(3f);
            }
            else if (m_IGuid == 4)
            {
                m_guild_role.ChangeText(GetText(38));
                m_IGuid++;
                m_ator_mask.SetTrigger("guild2");
                m_guild_mask.Tishi_Appear(Vector3.zero);
                m_guild_mask.m_ator_tishi.SetBool("tishi1", true);
                Delay_GuildAct(4f);
            }
            else if (m_IGuid == 5)
            {
                m_guild_role.ChangeText(GetText(39));
                Vector3 v3pos = new Vector3(0, -280, 0);
                m_guild_mask.Tishi_Appear(v3pos);
                m_guild_mask.m_ator_tishi.SetBool("tishi1", true);
                m_ator_mask.SetTrigger("guild3");
                m_IGuid++;
                Delay_GuildAct(5f);
            }
            else if (m_IGuid == 6)
            {
                m_guild_role.ChangeText(GetText(40));
                m_ator_mask.SetTrigger("guild4");
                Vector3 v3pos2 = new Vector3(-130, 270, 0);
                m_guild_mask.Tishi_Appear(v3pos2);
                m_guild_mask.m_ator_tishi.SetBool("tishi4", true);
                m_guild_mask.m_guild_maozhua.m_go_maozhua.transform.localPosition = v3pos2;
                m_guild_mask.m_guild_maozhua.SetActive(true);
                m_guild_mask.m_guild_evtpass.Res_Name = "bt_guild";
                m_guild_mask.m_guild_evtpass.Act_Guild_Tg = () =>
                {
                    m_IGuid++;
                    m_guild_mask.Tishi_Appear(v3pos2);
                    m_guild_mask.m_ator_tishi.SetBool("tishi5", true);
                    m_ator_mask.SetTrigger("guild5");
                    m_guild_mask.m_guild_evtpass.Res_Name = "bt_confirm";
                    Vector3 v3pos3 = new Vector3(-150, -160, 0);
                    m_guild_mask.m_guild_maozhua.m_go_maozhua.transform.localPosition = v3pos3;
                    m_guild_mask.Tishi_Appear(v3pos3);
                    m_guild_mask.m_guild_evtpass.Act_Guild_Tg = () =>
                    {
                        DebugHandler.Log("Finsh guide");
                        SetGuild_Req SetGuild_Req = new SetGuild_Req();
                        SetGuild_Req.BeginnerGd = 3;
                        // Saves BeginnerGd 3 on the server so RequstYinDao skips the tutorial
                        // afterwards, then removes this window.
                        Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase<SetGuild_Req>(NetMsgEnum.CS_SetGuild_Req, SetGuild_Req));
                        UIManager.Instance.DestroyUI(this);
                    };
                    Delay_GuildAct(2f);
                };
            }
        }
        /// <summary>
        /// Calls Guild_Act again after t seconds and reads m_IGuid at that moment, so the step must
        /// already have been incremented.
        /// </summary>
        void Delay_GuildAct(float t)
        {
            TInstance<HotFixCommon>.Instance.DelayAction(t, () =>
            {
                Guild_Act();
            });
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
