/*
 * Registry and lifecycle manager for UI windows, keyed by window class name, with each name
 * holding a list of instances in creation order. Creating a window instantiates the class, builds
 * its GameObject from a table asset id or a Resources path, initializes it with a new id, sets its
 * layer and registers it. Open and load calls first reuse an inactive instance of that name and
 * create one only when none exists. Update forwards OnUpdate to active windows, and destroying
 * unregisters a window before tearing it down. Tables and the UI component are fetched once and
 * cached.
 */
using System;
using System.Collections.Generic;
using GameMain;
using UnityEngine;
using GameFramework;
using GameMain.Table;
using GameMain.UI;

namespace HotFix
{
    public class UIManager : GameFrameworkModule
    {
        private static UIManager m_Instance;
        /// <summary>
        /// UI容器
        /// </summary>
        public Dictionary<string, List<UIWindowBase>> m_UIs = new Dictionary<string, List<UIWindowBase>>();
        private UI_Table m_ui_table;
        private Text_Table m_text_table;
        private UIManagerComponent m_UIManagerCom;
        public static UIManager Instance
        {
            get
            {
                // The module is fetched from HotFixMain on first use and kept in a static field.
                if (m_Instance == null)
                {
                    m_Instance = HotFixMain.GetModule<UIManager>();
                }
                return m_Instance;
            }
        }
        public UI_Table UI_Table
        {
            get
            {
                // The table is looked up by its type name; the Dictionary indexer throws if the
                // key is missing, and an entry of another type gives null through "as", so the
                // lookup repeats on the next access.
                if (m_ui_table == null)
                {
                    m_ui_table = Singleton<TableManagerComponent>.
                        Instance.TableManager.Dict_Table[typeof(UI_Table).Name] as UI_Table;
                }
                return m_ui_table;
            }
        }
        public Text_Table Text_Table
        {
            get
            {
                if (m_text_table == null)
                {
                    m_text_table = Singleton<TableManagerComponent>.Instance.
                        TableManager.Dict_Table[typeof(Text_Table).Name] as Text_Table;
                }
                return m_text_table;
            }
        }

        public UIManagerComponent UIManagerCom
        {
            get
            {
                if (m_UIManagerCom == null)
                {
                    m_UIManagerCom = GameFramework.Singleton<UIManagerComponent>.Instance;
                }
                return m_UIManagerCom;
            }
        }

        public UILayerManagerComponent UILayerManagerCom
        {
            get
            {
                // Not cached here; it is read through UIManagerCom on every call.
                return UIManagerCom.UILayerManagerCom;
            }
        }

        #region UI加载及销毁
        /// <summary>
        /// 以Resources加载资源的方式创建UI
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uitp"></param>
        /// <param name="strpath"></param>
        /// <returns></returns>
        public T CreateUIWindowByResources<T>(UIType uitp, string strpath) where T : UIWindowBase
        {
            //先new出来，之后OnInit会进行赋值等操作
            T l_UI = Activator.CreateInstance<T>();
            Type classtype = typeof(T);
            // The instance exists before the try, so it is returned even when loading or init
            // throws; the exception is only logged.
            try
            {
                string UIName = classtype.Name;
                GameObject prefab = Singleton<ResourcesManagerComponent>.Instance.
                    ResourcesManagerMoudle.LoadResourcesAssetDirectly<GameObject>(strpath);

                if (prefab == null)
                {
                    DebugHandler.Log("CreateUIWindowByResources3_1");
                }
                GameObject uigo = GameObjectUtility.CreateGameObject(prefab, null);
                l_UI.OnInitUI(uigo, GetUIID(), uitp, UIName);
                // UI_Type was set from uitp by OnInitUI, so this is the requested type.
                UILayerManagerCom.SetLayer(l_UI.UI_Type,l_UI.UIGo);
                // A window is registered only after init and layering succeed; if either throws,
                // the returned window is missing from m_UIs and GetUI won't find it.
                AddUI(l_UI);
            }
            catch (Exception ee)
            {
                DebugHandler.LogError("OnInit Exception: " + ee.ToString());
            }
            return l_UI;
        }
        /// <summary>
        /// 以Addressables加载资源的方式创建UI
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uitp"></param>
        /// <returns></returns>
        public T CreateUIWindow<T>(UIType uitp = UIType.UI ) where T : UIWindowBase
        {
            //先new出来，之后OnInit会进行赋值等操作
            T l_UI = Activator.CreateInstance<T>();
            Type classtype = typeof(T);
            try
            {
                string UIName = classtype.Name;
                // The asset id comes from the UI_Table row matched by class name, so T's class
                // name must match a row.
                GameObject uigo = GameObjectUtility.CreateGameObject(UI_Table.GetRowByUIType(UIName).assetid);
                l_UI.OnInitUI(uigo, GetUIID(), uitp, UIName);
                UILayerManagerCom.SetLayer(uitp, uigo);
                AddUI(l_UI);
            }
            catch (Exception ee)
            {
                DebugHandler.LogError("OnInit Exception: " + ee.ToString());
            }
            return l_UI;
        }

        /// <summary>
        /// 把UI加载并等待激活
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uitype"></param>
        public  T LoadUIWindow<T>(UIType uitype = UIType.UI ) where T : UIWindowBase
        {
            string strname = typeof(T).Name;
            DebugHandler.Log("LoadUIWindow"+strname);

            // The first instance of this name that reports inactive is reused; a new one is
            // created only when none is inactive.
            UIWindowBase ui = GetUI(strname, false);
            if (ui == null)
            {
                ui = CreateUIWindow<T>(uitype);
            }
            ui.SetUIType(uitype);
            UILayerManagerCom.SetLayer(ui.UI_Type, ui.UIGo);
            // The window is loaded but kept hidden, so a later OpenUIWindow finds it as an
            // inactive instance and reuses it.
            SetActiveUIWindow(ui, false);
            return ui as T;
        }
        public T OpenUIWindow<T>(UIType uitype = UIType.UI, Action<UIWindowBase> callback = null) where T : UIWindowBase
        {
            string strname = typeof(T).Name;
            // Only inactive instances are reused, so opening an already open window creates
            // another: first call makes A, second finds none inactive and makes B, giving the list
            // [A, B].
            UIWindowBase ui = GetUI(strname, false);
            if (ui == null)
            {
                ui = CreateUIWindow<T>(uitype);
            }
            ui.SetUIType(uitype);
            UILayerManagerCom.SetLayer(ui.UI_Type, ui.UIGo);
            // A failing OnOpenUI is only logged; the callback still runs and the window is still
            // returned.
            try
            {
                ui.OnOpenUI();
            }
            catch (Exception ee)
            {
                DebugHandler.LogError(strname + " OnOpen Exception: " + ee.ToString());
            }
            callback.InvokeGracefully(ui);
            return ui as T;
        }

        public T OpenUIWindow<T>(UIType uitype,Action<UIWindowBase> callback,int ilayer) where T : UIWindowBase
        {
            T uiwindow = OpenUIWindow<T>(uitype, callback);
            // This runs after SetUIType, so ilayer replaces the sorting order that the UI type had
            // set.
            uiwindow.SetSortOrder(ilayer);
            return uiwindow;
        }
        /// <summary>
        /// 保证只有一个实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T OpenInstanceUIWindow<T>(UIType uitype = UIType.UI) where T : UIWindowBase
        {
            string strname = typeof(T).Name;
            // This takes the most recently registered instance, active or not, so a new window is
            // created only when the name has none.
            UIWindowBase ui = GetUI(strname);
            if (ui == null)
            {
                ui = OpenUIWindow<T>(uitype);
            }
            else
            {
                // An inactive existing window is reopened; an active one is left as it is.
                if (!ui.GetActive())
                    ui.OnOpenUI();
            }
            // For an existing window only SetUIType runs here, so its sorting order changes but
            // SetLayer is not called again.
            ui.SetUIType(uitype);
            return ui as T;
        }

        public void CloseUIWindow<T>(Action<UIWindowBase> callback = null)
        {
            // Closing by type or name affects only the most recently registered instance.
            CloseUIWindow(typeof(T).Name, callback);
        }
        public void CloseUIWindow(string uiname, Action<UIWindowBase> callback = null)
        {
            UIWindowBase l_UI = GetUI(uiname);
            if (l_UI != null)
            {
                CloseUIWindow(l_UI, callback);
            }
        }
        public void CloseUIWindow(UIWindowBase UI, Action<UIWindowBase> callback = null)
        {
            // Closing an inactive window does nothing, and its callback is not called.
            if (!UI.GetActive())
            {
                return;
            }
            // The callback runs before OnCloseUI, so it sees the window still open.
            callback.InvokeGracefully(UI);
            UI.OnCloseUI();
        }
        public T GetUIList<T>() where T : List<UIWindowBase>
        {
            return (T)GetUIList(typeof(T).Name);
        }
        public List<UIWindowBase> GetUIList(string UIname)
        {
            // An unknown name gives null instead of throwing.
            if (!m_UIs.ContainsKey(UIname))
            {
                return null;
            }
            return m_UIs[UIname];
        }

        public void SetAllUI(bool b)
        {
            // The loop walks a snapshot of the names, so a change to the dictionary's keys during
            // the loop can't break it.
            List<string> ll_Namelist = new List<string>(m_UIs.Keys);
            for (int i = 0; i < ll_Namelist.Count; i++)
            {
                List<UIWindowBase> ll_UIWindowlist = m_UIs[ll_Namelist[i]];
                for (int j = 0; j < ll_UIWindowlist.Count; j++)
                {
                    SetActiveUIWindow(ll_UIWindowlist[j], b);
                }
            }
        }
        public void SetActiveUIWindow<T>(bool bact)
        {
            UIWindowBase ui = GetUI(typeof(T).Name);
            if (ui != null)
            {
                SetActiveUIWindow(ui, bact);
            }
        }
        public void SetActiveUIWindow(UIWindowBase UI, bool bact)
        {
            // This only toggles visibility; it does not call OnOpenUI or OnCloseUI, so their
            // overrides are skipped.
            UI.SetActive(bact);
        }
        public bool IsActive<T>()
        {
            UIWindowBase ui = GetUI(typeof(T).Name);
            // Checks activeSelf on the most recent instance's GameObject, not GetActive.
            if (ui != null && ui.UIGo.activeSelf)
                return true;
            return false;
        }
        public T GetUI<T>() where T : UIWindowBase
        {
            return (T)GetUI(typeof(T).Name);
        }
        public UIWindowBase GetUI(string UIname, bool bactive)
        {
            List<UIWindowBase> ll_UIWindowBaselist = GetUIList(UIname);
            if (ll_UIWindowBaselist == null)
            {
                return null;
            }
            // Instances are searched in creation order, so the oldest match is returned.
            return ll_UIWindowBaselist.List_Find((uiwb) => { if (uiwb.GetActive() == bactive) { return true; } return false; });
        }
        public UIWindowBase GetUI(string UIname)
        {
            List<UIWindowBase> ll_UIWindowBaselist = GetUIList(UIname);
            if (ll_UIWindowBaselist == null)
            {
                return null;
            }
            // An empty list, left after every instance was removed, also gives null.
            if (ll_UIWindowBaselist.Count == 0)
            {
                return null;
            }
            // The last element is the most recently added instance.
            return ll_UIWindowBaselist[ll_UIWindowBaselist.Count - 1];
        }

        private void AddUI(UIWindowBase UI)
        {
            // Lists are created per name on first use and added in order, which keeps GetUI's
            // last-element rule pointing at the newest window.
            if (!m_UIs.ContainsKey(UI.UIName))
            {
                m_UIs.Add(UI.UIName, new List<UIWindowBase>());
            }
            m_UIs[UI.UIName].Add(UI);
        }
        public void DestroyUI<T>()
        {
            UIWindowBase l_UI = GetUI(typeof(T).Name);
            if (l_UI != null)
            {
                // Destroys only the most recent instance of that type.
                DestroyUI(l_UI);
            }
        }
        /// <summary>
        /// Lets DestroyUI skip unregistration for a window that was never added, instead of hitting
        /// RemoveUI's exceptions.
        /// </summary>
        private bool GetIsExits(UIWindowBase UI)
        {
            if (!m_UIs.ContainsKey(UI.UIName))
            {
                return false;
            }
            return m_UIs[UI.UIName].Contains(UI);
        }
        private void RemoveUI(UIWindowBase UI)
        {
            // RemoveUI throws on a null window, an unknown name, or an instance missing from its
            // name's list; the empty list stays under the name.
            if (UI == null)
            {
                throw new Exception("UIManager: RemoveUI error l_UI is null: !");
            }
            if (!m_UIs.ContainsKey(UI.UIName))
            {
                throw new Exception($"UIManager: RemoveUI error dont find UI name: ->{UI.UIName}<-  {UI}");
            }

            if (!m_UIs[UI.UIName].Contains(UI))
            {
                throw new Exception($"UIManager: RemoveUI error dont find UI: ->{UI.UIName}<-  {UI}");
            }
            m_UIs[UI.UIName].Remove(UI);
        }
        public void DestroyUI(UIWindowBase UI)
        {
            DebugHandler.Log("UIManager DestroyUI " + UI.UIName);
            if (GetIsExits(UI))
            {
                RemoveUI(UI);
            }

            // Teardown, including UIWindowBase's removal of its network handlers, runs before the
            // GameObject is destroyed.
            UI.OnDestoryUI();
            UnityEngine.Object.Destroy(UI.UIGo);
        }
        protected uint GetUIID()
        {
            return (uint)IdGenerater.GenerateId();
        }
        #endregion

        public override bool Init()
        {
            return true;
        }

        public override bool Shutdown()
        {
            return true;
        }

        public override void Update(float elapseSeconds, float realElapseSeconds)
        {
            // OnUpdate must not create or destroy windows through this manager, because changing
            // m_UIs or one of its lists during these foreach loops throws
            // InvalidOperationException.
            foreach (var itemlist in m_UIs.Values)
            {
                foreach (var item in itemlist)
                {
                    if (item.GetActive())
                        item.OnUpdate(elapseSeconds, realElapseSeconds);
                }
            }
        }
    }
}
