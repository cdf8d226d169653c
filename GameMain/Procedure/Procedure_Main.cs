/*
 * Lobby procedure state, entered first at startup. m_BEntered lets only the first entry open the
 * login window, so later returns leave the lobby display to other code.
 */
using GameFramework.Fsm;
using GameMain.UI;

namespace GameMain
{
    /// <summary>
    /// 大厅流程。第一次进入（启动时）打开登录窗口；对局后回到这里时大厅由热更新层自己显示。
    /// </summary>
    public class Procedure_Main : FsmState<GameProcedureManager>
    {
        private bool m_BEntered;

        public override void OnEnter(IFsm<GameProcedureManager> procedureOwner)
        {
            base.OnEnter(procedureOwner);
            if (!m_BEntered)
            {
                m_BEntered = true;
                UIManagerComponent.Instance.OpenInstanceUIWindow<Login_Window>(UIType.UI);
            }
        }
    }
}
