/*
 * The module builds its state machine in AfterInit, turns the configured entrance name into a
 * class of this assembly, registers one instance of it and switches to it. Update forwards each
 * tick to the machine, and Shutdown removes the two named procedure states.
 */
using System;
using GameFramework;
using GameFramework.Fsm;
using GameMain;

namespace HotFix
{
    /// <summary>
    /// 热更新流程管理器：持有热更新层的流程状态机，进入 config.json 的 Entrance_Procedure
    /// （Procedure_MainMenu 或 Procedure_Test）。
    /// </summary>
    public class ProcedureManager : GameFrameworkModule
    {
        private Fsm<ProcedureManager> m_Fsm;

        /// <summary>
        /// Reading Instance creates and initializes the module if it is not yet in HotFixMain's
        /// list.
        /// </summary>
        public static ProcedureManager Instance => HotFixMain.GetModule<ProcedureManager>();

        public Fsm<ProcedureManager> Fsm => m_Fsm;

        /// <summary>
        /// 建状态机，创建入口流程并进入。
        /// </summary>
        public override bool AfterInit()
        {
            m_Fsm = new Fsm<ProcedureManager>(this);
            string name = Singleton<ConfigManagerComponent>.Instance.GameConfig.Entrance_Procedure;
            // The name is taken as a bare class name in the HotFix namespace: "Procedure_Test" is
            // looked up as "HotFix.Procedure_Test", and an unknown name gives null, which is
            // rejected below.
            Type type = typeof(ProcedureManager).Assembly.GetType("HotFix." + name);
            // A wrong config therefore stops startup with an exception naming the value, instead
            // of failing later at the cast.
            if (type == null || !typeof(ProcedureBase).IsAssignableFrom(type))
            {
                throw new GameFrameworkException("Entrance procedure is invalid: " + name);
            }
            m_Fsm.CreateFsmState((ProcedureBase)Activator.CreateInstance(type));
            m_Fsm.ChangeState(type);
            return true;
        }

        public override void Update(float elapseSeconds, float realElapseSeconds)
        {
            m_Fsm.Update(elapseSeconds, realElapseSeconds);
        }

        /// <summary>
        /// 离开并销毁所有流程。
        /// </summary>
        public override bool Shutdown()
        {
            m_Fsm.RemoveFsmState<Procedure_MainMenu>();
            m_Fsm.RemoveFsmState<Procedure_Test>();
            return true;
        }
    }
}
