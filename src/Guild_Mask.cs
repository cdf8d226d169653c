/*
 * Guide overlay. The constructor finds the go_maozhua node and the ator_tishi Animator under
 * go_guild1 and hides both, and Tishi_Appear shows the tip at a local position. Guild_EvtPass
 * turns a button name into a click callback: setting Res_Name attaches listeners to matching
 * buttons, and ResetGuild_Evt clears the name and the callback.
 */
using System;
using System.Collections.Generic;
using GameMain;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    /// <summary>
    /// 引导遮罩：传入 go_guild1，子节点 go_maozhua（猫爪）、ator_tishi [Animator]（提示）；
    /// m_guild_evtpass 等待名为 Res_Name 的按钮被点击。
    /// </summary>
    public class Guild_Mask
    {
        /// <summary>
        /// 猫爪。
        /// </summary>
        public class Guild_MaoZhua
        {
            public GameObject m_go_maozhua;

            public Guild_MaoZhua(GameObject go)
            {
                m_go_maozhua = go;
            }

            public void SetActive(bool bact)
            {
                m_go_maozhua.SetActive(bact);
            }
        }

        /// <summary>
        /// 点击放行：设置 Res_Name 时挂到已打开的热更新界面里的同名按钮上，点击时调用 Act_Guild_Tg。
        /// </summary>
        public class Guild_EvtPass
        {
            private string m_Res_Name;
            /// <summary>设置一次加一，旧的挂接随之失效</summary>
            private int m_Version;
            public Action Act_Guild_Tg;

            public string Res_Name
            {
                get { return m_Res_Name; }
                set
                {
                    m_Res_Name = value;
                    // Every assignment, null included, bumps m_Version. Each listener captures the
                    // version of the assignment that added it and acts only while that version is
                    // current. E.g. set bt_ok (version 1), then null (version 2): bt_ok stays
                    // hooked, but clicks do nothing.
                    int version = ++m_Version;
                    if (string.IsNullOrEmpty(value))
                    {
                        return;
                    }
                    // Only windows active at assignment time are scanned. Their buttons are
                    // searched including inactive ones, and windows opened later get no listener.
                    foreach (List<UIWindowBase> ls in UIManager.Instance.m_UIs.Values)
                    {
                        foreach (UIWindowBase ui in ls)
                        {
                            if (!ui.GetActive())
                            {
                                continue;
                            }
                            foreach (Button bt in ui.UIGo.GetComponentsInChildren<Button>(true))
                            {
                                // The name must match exactly, and every matching button gets a
                                // listener.
                                if (bt.name == value)
                                {
                                    bt.onClick.AddListener(() =>
                                    {
                                        if (version == m_Version)
                                        {
                                            // Act_Guild_Tg is read at click time, so it may be
                                            // assigned after Res_Name.
                                            Act_Guild_Tg.InvokeGracefully();
                                        }
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        public Guild_MaoZhua m_guild_maozhua;
        public Animator m_ator_tishi;
        public Guild_EvtPass m_guild_evtpass = new Guild_EvtPass();

        public Guild_Mask(GameObject go_guild1)
        {
            m_guild_maozhua = new Guild_MaoZhua(go_guild1.FindChild("go_maozhua"));
            m_ator_tishi = go_guild1.GetComponentInChildren<Animator>("ator_tishi");
            m_guild_maozhua.SetActive(false);
            m_ator_tishi.gameObject.SetActive(false);
        }

        /// <summary>
        /// 在某位置显示提示。
        /// </summary>
        public void Tishi_Appear(Vector3 pos)
        {
            m_ator_tishi.gameObject.SetActive(true);
            m_ator_tishi.transform.localPosition = pos;
        }

        /// <summary>
        /// 取消等待的点击。
        /// </summary>
        public void ResetGuild_Evt()
        {
            // Clearing Res_Name bumps the version, which disables all listeners already attached.
            m_guild_evtpass.Res_Name = null;
            m_guild_evtpass.Act_Guild_Tg = null;
        }
    }
}
