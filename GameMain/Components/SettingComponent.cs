/*
 * Loads player settings lazily from setting.json under persistentDataPath and falls back to
 * defaults when the file is absent. SaveSettingData writes the settings back as JSON.
 */
using System.IO;
using System.Text.Json;
using GameFramework;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 玩家设置：第一次使用时从 persistentDataPath/setting.json 读入，SaveSettingData 写回。
    /// </summary>
    public class SettingComponent : Singleton<SettingComponent>
    {
        /// <summary>
        /// Fields must be included because SettingData uses public fields, not properties.
        /// </summary>
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        private SettingData m_SettingData;

        private string SettingPath
        {
            get { return Path.Combine(Application.persistentDataPath, "setting.json"); }
        }

        public SettingData SettingData
        {
            get
            {
                if (m_SettingData == null)
                {
                    // With no file yet, both mute flags start false.
                    m_SettingData = File.Exists(SettingPath)
                        ? JsonSerializer.Deserialize<SettingData>(File.ReadAllText(SettingPath), s_Options)
                        : new SettingData();
                }
                return m_SettingData;
            }
        }

        public void SaveSettingData()
        {
            // Creates the folder first because WriteAllText fails when the directory is missing;
            // reading SettingData here loads or creates the data if it was never touched.
            Directory.CreateDirectory(Path.GetDirectoryName(SettingPath));
            File.WriteAllText(SettingPath, JsonSerializer.Serialize(SettingData, s_Options));
            DebugHandler.Log("SaveSettingData " + SettingPath);
        }
    }

    public class SettingData
    {
        /// <summary>关闭背景音乐</summary>
        public bool m_BStop_BkMusic;
        /// <summary>关闭音效</summary>
        public bool m_BStop_SoundEft;
    }
}
