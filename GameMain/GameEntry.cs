/*
 * Boots the client from one Unity MonoBehaviour. Awake creates the WorkScheduler object. Start
 * connects to the main server at the configured address, starts the procedure FSM in
 * Procedure_Main, and loads the HotFix assembly by name, calling its static Start and binding its
 * static Update. Each frame, Update runs network dispatch, triggers, the FSM and then the hot-fix
 * Update, in that order. OnDestroy calls the hot-fix Shutdown.
 */
using System;
using System.Reflection;
using GameFramework;
using GameMain.Async;
using GameMain.Conf;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 游戏入口（启动场景里唯一的 GameObject 上）：创建各组件，读配置与表，连接主服务器，进入 Procedure_Main
    /// （打开登录窗口），再按名字载入热更新程序集，调用 HotFix.HotFixMain 的 Start，之后每帧调用它的 Update。
    /// </summary>
    public class GameEntry : MonoBehaviour
    {
        /// <summary>
        /// 本地事件池（HotFixMain.EventMsgPool），键为 (uint)MyEnum。
        /// </summary>
        public static EventPool<object, object> EventMsgPool = new EventPool<object, object>();

        private Type m_HotFixMain;
        private Action<float, float> m_HotFixUpdate;

        private void Awake()
        {
            WorkScheduler.Instance = new GameObject("WorkScheduler").AddComponent<WorkScheduler>();
        }

        private void Start()
        {
            GameConfig config = ConfigManagerComponent.Instance.GameConfig;
            NetWorkManagerComponent.Instance.Connect(config.Server_Ip, config.Server_Port);
            ProcedureManagerComponent.Instance.ProcedureManager.Fsm.Start<Procedure_Main>();

            m_HotFixMain = Assembly.Load("HotFix").GetType("HotFix.HotFixMain");
            m_HotFixMain.GetMethod("Start").Invoke(null, null);
            // With no target, CreateDelegate binds a static method, so Update must take exactly
            // (float, float) or this throws. Holding a delegate avoids a reflection Invoke every
            // frame.
            m_HotFixUpdate = (Action<float, float>)Delegate.CreateDelegate(typeof(Action<float, float>), m_HotFixMain.GetMethod("Update"));
        }

        private void Update()
        {
            NetWorkManagerComponent.Instance.Update();
            TriggerManagerComponent.Instance.Update(Time.deltaTime);
            ProcedureManagerComponent.Instance.ProcedureManager.Fsm.Update(Time.deltaTime, Time.unscaledDeltaTime);
            m_HotFixUpdate(Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            // This is set only once Start has resolved the hot-fix type, so Shutdown is skipped if
            // loading never got that far.
            if (m_HotFixMain != null)
            {
                m_HotFixMain.GetMethod("Shutdown").Invoke(null, null);
            }
        }
    }
}
