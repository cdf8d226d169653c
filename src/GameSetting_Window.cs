/*
 * Runs the settings popup's music and sound toggles. Each click flips a flag in SettingComponent's
 * setting data and sets the matching switch animator's stop bool. The close button saves the data
 * and closes the window. Refresh copies the stored flags back into both animators each time the
 * window opens.
 */
using GameFramework;
using GameMain;
using GameMain.UI;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class GameSetting_Window : UIWindowBase
    {

        GameObject m_go_ban;
        Button m_bt_music;
        Button m_bt_sound;
        Button m_bt_cha;

        Animator m_Animator_music;
        Animator m_Animator_sound;

        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            m_go_ban = UIGo.FindChild("go_group");
            m_bt_music = m_go_ban.GetComponentInChildren<Button>("bt_music");
            m_Animator_music = m_bt_music.gameObject.GetComponent<Animator>();
            m_bt_music.onClick.AddListener(() =>
            {
                PlayAniu1_2_Sound();
                // The animator bool follows the new flag. Stopping calls StopBkMusic and then sets
                // the background channel's BStop; resuming clears BStop first and then calls
                // PlayBkMusic.
                SettingComponent.Instance.SettingData.m_BStop_BkMusic = !SettingComponent.Instance.SettingData.m_BStop_BkMusic;
                m_Animator_music.SetBool("stop", SettingComponent.Instance.SettingData.m_BStop_BkMusic);

                if (SettingComponent.Instance.SettingData.m_BStop_BkMusic)
                {
                    TInstance<HotFixCommon>.Instance.StopBkMusic();
                    SoundManagerComponent.Instance.SoundChannel_BK.BStop = true;
                }
                else
                {
                    SoundManagerComponent.Instance.SoundChannel_BK.BStop = false;

                    TInstance<HotFixCommon>.Instance.PlayBkMusic();
                }
                DebugHandler.Log(SettingComponent.Instance.SettingData.m_BStop_BkMusic);
            });
            m_bt_sound = m_go_ban.GetComponentInChildren<Button>("bt_sound");
            m_Animator_sound = m_bt_sound.gameObject.GetComponent<Animator>();
            m_bt_sound.onClick.AddListener(() =>
            {
                PlayAniu1_2_Sound();
                // Sound effects only flip the flag and the switch; no sound call is made here.
                SettingComponent.Instance.SettingData.m_BStop_SoundEft = !SettingComponent.Instance.SettingData.m_BStop_SoundEft;
                m_Animator_sound.SetBool("stop", SettingComponent.Instance.SettingData.m_BStop_SoundEft);
            });
            m_bt_cha = m_go_ban.GetComponentInChildren<Button>("bt_cha");
            m_bt_cha.onClick.AddListener(() =>
            {
                PlayAniu1_2_Sound();
                // Changes are written out only here, before the window closes.
                SettingComponent.Instance.SaveSettingData();
                Close();
            });
        }

        public void Refresh()
        {
            m_Animator_sound.SetBool("stop", SettingComponent.Instance.SettingData.m_BStop_SoundEft);
            m_Animator_music.SetBool("stop", SettingComponent.Instance.SettingData.m_BStop_BkMusic);

        }

        public override void OnOpenUI()
        {
            base.OnOpenUI();
            // Keeps both switches in line with the stored settings each time the window is shown.
            Refresh();
        }

        public override void OnCloseUI()
        {
            base.OnCloseUI();
        }
    }
}
