using GameFramework.Fsm;

namespace HotFix
{
    /// <summary>
    /// 热更新流程基类：热更新流程状态机（ProcedureManager）的状态；OnInit、OnEnter、OnUpdate、OnLeave、OnDestroy
    /// 由 FsmState 给出。
    /// </summary>
    public abstract class ProcedureBase : FsmState<ProcedureManager>
    {
    }
}
