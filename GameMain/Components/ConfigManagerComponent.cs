// Replacement for the game's config component: reads Assets/config.json.
using System;
using System.IO;
using System.Text.Json;
using GameFramework;
using GameMain.Conf;

namespace GameMain
{
    /// <summary>
    /// 配置管理：第一次取 GameConfig 时读入配置文件。
    /// </summary>
    public class ConfigManagerComponent : Singleton<ConfigManagerComponent>
    {
        /// <summary>
        /// Stays null until the first GameConfig read or an explicit Load.
        /// </summary>
        private GameConfig m_GameConfig;

        public GameConfig GameConfig
        {
            get
            {
                if (m_GameConfig == null)
                {
                    Load();
                }
                return m_GameConfig;
            }
        }

        /// <summary>
        /// （重新）读入 Assets/config.json。
        /// </summary>
        public void Load()
        {
            // Built from the application base directory, so the file is found regardless of the
            // current working directory.
            string path = Path.Combine(AppContext.BaseDirectory, "Assets", "config.json");
            // IncludeFields is required because GameConfig declares public fields, which
            // System.Text.Json skips by default; each Load replaces the object, so references
            // taken earlier keep the old values.
            m_GameConfig = JsonSerializer.Deserialize<GameConfig>(File.ReadAllText(path),
                new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
