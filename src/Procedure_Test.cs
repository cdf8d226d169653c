using GameFramework;
using GameFramework.Fsm;
using GameMain;
using GameMain.Async;
using GameMain.Msg;
using GameMain.UI;
using UnityEngine;

namespace HotFix
{
    /// <summary>
    /// 测试流程
    /// </summary>
    public class Procedure_Test : ProcedureBase
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="fsm"></param>
        public override void OnInit(IFsm<ProcedureManager> fsm)
        {
            // 打开测试
            UIManager.Instance.OpenInstanceUIWindow<Test_Window>(UIType.TopLayer);
            // The test window is opened before base.OnInit runs.
            base.OnInit(fsm);
        }

        /// <summary>
        /// 逻辑更新
        /// </summary>
        /// <param name="fsm"></param>
        /// <param name="elapseSeconds"></param>
        /// <param name="realElapseSeconds"></param>
        public override void OnUpdate(IFsm<ProcedureManager> fsm, float elapseSeconds, float realElapseSeconds)
        {
            // This override only delegates, so behaviour matches the base class.
            base.OnUpdate(fsm, elapseSeconds, realElapseSeconds);
        }

        /// <summary>
        /// 离开
        /// </summary>
        /// <param name="fsm"></param>
        /// <param name="isShutdown"></param>
        public override void OnLeave(IFsm<ProcedureManager> fsm, bool isShutdown)
        {
            
            base.OnLeave(fsm, isShutdown);
        }
    }
}
