/*
 * Keeps one instance per window class for GameMain's own windows, keyed by class name. Opening
 * looks the name up in UI_Table, builds the prefab from its asset id and initialises the window,
 * then places it on a UIRoot layer through UILayerManagerComponent. Closing only hides a window,
 * while destroying removes it from the map, lets it clean up and destroys its GameObject.
 * UITableManager fetches the window and text tables from TableManagerComponent on every access.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using GameMain.Table;
using GameMain.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GameMain
{
    /// <summary>
    /// GameMain 自己的窗口管理（Login、Loading、AlertText、Alert_Net），每种窗口一个实例，按类名保存。
    /// 创建方式与热更层 UIManager 相同：UI_Table 行 → 资源 id → 预制体，OnInitUI，再按 UIType 放层。
    /// </summary>
    public class UIManagerComponent : Singleton<UIManagerComponent>
    {
        /// <summary>
        /// Keyed by typeof(T).Name, so two window classes with the same simple name in different
        /// namespaces share one slot.
        /// </summary>
        private readonly Dictionary<string, UIBase> m_UIs = new Dictionary<string, UIBase>();

        /// <summary>
        /// 界面用到的表格。
        /// </summary>
        public UITableManager UIManager { get; } = new UITableManager();

        public UILayerManagerComponent UILayerManagerCom
        {
            get { return UILayerManagerComponent.Instance; }
        }

        public CanvasScaler CanvasScaler
        {
            get { return UILayerManagerCom.UIRoot.GetComponent<CanvasScaler>(); }
        }

        public T GetUI<T>() where T : UIBase
        {
            UIBase ui;
            m_UIs.TryGetValue(typeof(T).Name, out ui);
            // The as cast yields null both when nothing is stored and when the stored window is of
            // another type.
            return ui as T;
        }

        /// <summary>
        /// 保证只有一个实例：已有则按新层级重新显示，没有则创建。
        /// </summary>
        public T OpenInstanceUIWindow<T>(UIType uitype = UIType.UI) where T : UIBase
        {
            T ui = GetUI<T>();
            if (ui == null)
            {
                // Activator.CreateInstance<T> needs a public parameterless constructor on the
                // window class.
                ui = Activator.CreateInstance<T>();
                string UIName = typeof(T).Name;
                GameObject uigo = GameObjectUtility.CreateGameObject(UIManager.UI_Table.GetRowByUIType(UIName).assetid);
                ui.OnInitUI(uigo, (uint)IdGenerater.GenerateId(), UIName);
                // Stored only after OnInitUI returns, so a failing initialisation leaves no entry.
                m_UIs[UIName] = ui;
            }
            // Runs on every open, so reopening with another UIType moves an existing window to
            // that layer and sorting order.
            UILayerManagerCom.SetLayer(uitype, ui.UIGo);
            ui.SetActive(true);
            return ui;
        }

        public void CloseUIWindow<T>() where T : UIBase
        {
            T ui = GetUI<T>();
            if (ui != null)
            {
                ui.SetActive(false);
            }
        }

        public void DestroyUI<T>() where T : UIBase
        {
            T ui = GetUI<T>();
            if (ui != null)
            {
                DebugHandler.Log("UIManagerComponent DestroyUI " + ui.UIName);
                // Removed from the map before cleanup, so a later open builds a new window.
                m_UIs.Remove(ui.UIName);
                ui.OnDestoryUI();
                UnityEngine.Object.Destroy(ui.UIGo);
            }
        }

        /// <summary>
        /// 隐藏各层下的所有窗口，热更层的窗口也在内。
        /// </summary>
        public void CloseAllUI()
        {
            // Only direct children of each layer are hidden; the layer objects themselves stay
            // active.
            foreach (Transform layer in UILayerManagerCom.UIRoot.transform)
            {
                foreach (Transform ui in layer)
                {
                    ui.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 界面用到的表格：窗口表与文本表。
    /// </summary>
    public class UITableManager
    {
        public UI_Table UI_Table
        {
            get { return TableManagerComponent.Instance.TableManager.Dict_Table[typeof(UI_Table).Name] as UI_Table; }
        }

        public Text_Table Text_Table
        {
            get { return TableManagerComponent.Instance.TableManager.Dict_Table[typeof(Text_Table).Name] as Text_Table; }
        }
    }
}
