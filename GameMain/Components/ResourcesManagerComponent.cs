// Replacement for the game's resource component: loads assets through the asset table from UnityEngine.Resources.
// There are no asset bundles here; art (sprites, textures, sounds, spine data) has no file and loads as a blank
// placeholder named after its path.
using System;
using System.Runtime.CompilerServices;
using GameFramework;
using GameMain.Table;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 资源加载方式。
    /// </summary>
    public enum Asset_Mode
    {
        /// <summary>编辑器：热更新层逐个读入资源包</summary>
        Editor,
        /// <summary>全部资源在 Resources 下</summary>
        Resources,
    }

    /// <summary>
    /// 资源管理组件。
    /// </summary>
    public class ResourcesManagerComponent : Singleton<ResourcesManagerComponent>
    {
        public ResourcesManager ResourcesManagerMoudle = new ResourcesManager();
    }

    /// <summary>
    /// 资源管理：资源表 id → 路径 → Resources.Load。
    /// </summary>
    public class ResourcesManager
    {
        public Asset_Mode Asset_Mode = Asset_Mode.Resources;

        /// <summary>
        /// 读入资源包：这里没有资源包，只记一行日志。
        /// </summary>
        public void LoadAssetBundleDirectly(string bundle)
        {
            DebugHandler.Log("No asset bundle to load: " + bundle);
        }

        public T LoadResourcesAssetDirectly<T>(string path) where T : UnityEngine.Object
        {
            return UnityEngine.Resources.Load<T>(path);
        }

        /// <summary>
        /// 按资源表 id 读入资源；美术资源没有文件，得到以路径命名的空白占位。未知 id 返回 null。
        /// </summary>
        public T LoadAssetById<T>(int id) where T : UnityEngine.Object
        {
            Asset_Table table = TableManagerComponent.Instance.TableManager.Dict_Table[typeof(Asset_Table).Name] as Asset_Table;
            Asset_Row row = table.GetRowById(id);
            if (row == null)
            {
                DebugHandler.LogError("No asset id " + id);
                return null;
            }
            T asset = LoadResourcesAssetDirectly<T>(row.path);
            if (asset == null && typeof(T) != typeof(GameObject))
            {
                try
                {
                    asset = (T)Activator.CreateInstance(typeof(T), true);
                }
                catch (MissingMethodException)
                {
                    asset = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
                }
                asset.name = row.path;
            }
            if (asset == null)
            {
                DebugHandler.LogError("Asset not found: " + id + " " + row.path);
            }
            return asset;
        }
    }
}
