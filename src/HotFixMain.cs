/*
 * Keeps each module as a singleton in a static linked list sorted by descending Priority.
 * GetModule is both lookup and lazy factory. Start only forces UIManager and then ProcedureManager
 * into existence. Update ticks a snapshot of the list front to back, and Shutdown runs the three
 * shutdown steps back to front before emptying the list. A module is linked in before its init
 * steps run, so a GetModule call for its own type during init returns that same object.
 */
using System;
using System.Collections.Generic;
using GameFramework;

namespace HotFix
{
    /// <summary>
    /// 热更新入口：GameEntry 载入本程序集后反射调用 Start 一次、Update 每帧一次。
    /// 它按优先级创建并保存各模块（UIManager、ProcedureManager）。
    /// </summary>
    public static class HotFixMain
    {
        /// <summary>
        /// 模块链表，优先级高的在前。
        /// </summary>
        private static readonly LinkedList<GameFrameworkModule> s_Modules = new LinkedList<GameFrameworkModule>();

        /// <summary>
        /// 本地事件池（GameMain 的），键为 (uint)MyEnum。
        /// </summary>
        public static EventPool<object, object> EventMsgPool => GameMain.GameEntry.EventMsgPool;

        /// <summary>
        /// 启动：创建界面管理器与流程管理器，流程管理器进入 config.json 指定的入口流程。
        /// </summary>
        public static void Start()
        {
            DebugHandler.Log("HotFixMain Start");
            GetModule<UIManager>();
            GetModule<ProcedureManager>();
        }

        /// <summary>
        /// 按优先级轮询各模块。
        /// </summary>
        public static void Update(float elapseSeconds, float realElapseSeconds)
        {
            // The list is copied first because adding to a LinkedList while enumerating it throws;
            // a module created during this loop is ticked from the next frame on.
            foreach (GameFrameworkModule module in new List<GameFrameworkModule>(s_Modules))
            {
                module.Update(elapseSeconds, realElapseSeconds);
            }
        }

        /// <summary>
        /// 退出时反序关闭并丢弃所有模块。
        /// </summary>
        public static void Shutdown()
        {
            for (LinkedListNode<GameFrameworkModule> current = s_Modules.Last; current != null; current = current.Previous)
            {
                current.Value.BeforeShutdown();
                current.Value.Shutdown();
                current.Value.AfterShutdown();
            }
            s_Modules.Clear();
        }

        /// <summary>
        /// 取模块，没有就创建（BeforeInit、Init、AfterInit）并按优先级插入。
        /// </summary>
        public static T GetModule<T>() where T : GameFrameworkModule
        {
            foreach (GameFrameworkModule module in s_Modules)
            {
                // Only the exact runtime type matches, so asking for a base type never returns a
                // derived module already in the list.
                if (module.GetType() == typeof(T))
                {
                    return (T)module;
                }
            }
            T created = Activator.CreateInstance<T>();
            LinkedListNode<GameFrameworkModule> current = s_Modules.First;
            // Using >= puts a new module after existing ones of equal priority: with priorities
            // 10, 5, 5 a new 5 goes last and a new 7 goes before the first 5.
            while (current != null && current.Value.Priority >= created.Priority)
            {
                current = current.Next;
            }
            if (current != null)
            {
                s_Modules.AddBefore(current, created);
            }
            else
            {
                s_Modules.AddLast(created);
            }
            created.BeforeInit();
            created.Init();
            created.AfterInit();
            return created;
        }
    }
}
