using GameFramework;
using GameFramework.Fsm;

namespace GameMain
{
    /// <summary>
    /// 流程组件：持有 GameMain 的流程管理器（大厅 Procedure_Main、对局 Procedure_Game、引导局 Procedure_GameGuide）。
    /// GameEntry 启动时进入 Procedure_Main，每帧 Update 状态机。
    /// </summary>
    public class ProcedureManagerComponent : Singleton<ProcedureManagerComponent>
    {
        public GameProcedureManager ProcedureManager { get; } = new GameProcedureManager();
    }

    /// <summary>
    /// GameMain 的流程管理器（与热更新层的 HotFix.ProcedureManager 不同）。对局流程由热更新层按需创建、移除。
    /// </summary>
    public class GameProcedureManager
    {
        public Fsm<GameProcedureManager> Fsm { get; }

        public GameProcedureManager()
        {
            Fsm = new Fsm<GameProcedureManager>(this);
            Fsm.CreateFsmState(new Procedure_Main());
        }

        public bool IsInState<TState>() where TState : FsmState<GameProcedureManager>
        {
            return Fsm.IsInState<TState>();
        }
    }
}
